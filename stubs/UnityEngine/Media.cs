// Stand-in of the Unity engine: textures with real pixels, sprites, materials, the camera type, sound (printed),
// the Animator (triggers and the animation events the host gives them), 2D box colliders and RectTransformUtility.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class RenderTexture : Texture { }

    // A new texture is opaque white.
    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) { Reinitialize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public TextureWrapMode wrapMode { get; set; }

        public bool Reinitialize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
            return true;
        }

        // Reads outside the texture are clamped to its edge.
        public Color GetPixel(int x, int y) =>
            pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int h = 0; h < blockHeight; h++)
                for (int w = 0; w < blockWidth; w++)
                    block[h * blockWidth + w] = GetPixel(x + w, y + h);
            return block;
        }

        public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, pixels.Length);
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public class Material : Object
    {
        internal Material() { }
        public Material(Material source) { color = source.color; }
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectOfType<Camera>();
    }

    public class AudioClip : Object { }

    // The speaker's stand-in: a sound is a printed line.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
    }

    public class RuntimeAnimatorController : Object { }
    public class AnimatorOverrideController : RuntimeAnimatorController { }

    // Remembers its triggers. An animation event (given by the host with AddEvent) is sent as a message to the
    // animator's GameObject that long after its trigger; a newer trigger replaces a pending event.
    public class Animator : Behaviour
    {
        static readonly List<(Animator animator, string function, float due)> pending = new List<(Animator, string, float)>();
        readonly Dictionary<string, (string function, float time)> events = new Dictionary<string, (string, float)>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public string lastTrigger { get; private set; }

        public void AddEvent(string trigger, string function, float time) => events[trigger] = (function, time);

        public void SetTrigger(string name)
        {
            lastTrigger = name;
            pending.RemoveAll(p => p.animator == (object)this);
            if (events.TryGetValue(name, out var e)) pending.Add((this, e.function, Time.time + e.time));
        }

        internal static void SendDueEvents()
        {
            foreach (var p in pending.ToList())
            {
                if (p.animator.destroyed) pending.Remove(p);
                else if (Time.time >= p.due) { pending.Remove(p); p.animator.gameObject.SendMessage(p.function); }
            }
        }

        internal static void Reset() => pending.Clear();
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds => default;
        public bool OverlapPoint(Vector2 point) => bounds.Contains(point);
    }

    // Its bounds are centred on the object's position plus offset; there is no rotation or scale.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; }
        public Vector2 offset { get; set; }
        public override Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);
    }

    // For an overlay canvas world space is screen pixels.
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
