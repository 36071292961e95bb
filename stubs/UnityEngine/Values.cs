// Stand-in of the Unity engine: value types (Vector2, Vector3, Color, Rect, Bounds), Mathf, Random, Time, Input,
// Screen, Cursor, Application and Debug. Time and Input are driven by Player and the host.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Vector2 == compares both coordinates exactly in this stub, unlike Unity, which also counts
    /// two vectors as equal when they differ by a tiny amount.
    /// </summary>
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 ClampMagnitude(Vector2 v, float maxLength) => v.magnitude > maxLength ? v / v.magnitude * maxLength : v;

        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => (x, y).GetHashCode();
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// Vector3 == is an exact comparison too, unlike Unity's approximate one.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }

        public static Color clear => new Color(0, 0, 0, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color white => new Color(1, 1, 1);

        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        public Vector2 size => new Vector2(width, height);
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public bool Contains(Vector3 point) =>
            Math.Abs(point.x - center.x) <= size.x / 2 && Math.Abs(point.y - center.y) <= size.y / 2 && Math.Abs(point.z - center.z) <= size.z / 2;
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random(0);
        public static void InitState(int seed) => random = new System.Random(seed);
        // The upper bound is excluded for ints and included for floats, as in Unity.
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            time += deltaTime;
            // realtimeSinceStartup grows only by the steps handed to Advance in this stub, unlike
            // Unity, which reads the real clock.
            realtimeSinceStartup += step;
        }

        internal static void Reset() { deltaTime = time = realtimeSinceStartup = 0; timeScale = 1; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    // Set by the host between frames (SetMouse and SetTouches are the stand-in's own); fingers don't move the mouse.
    public static class Input
    {
        static bool held, heldLastFrame;
        static Vector2[] fingers = new Vector2[0], fingersLastFrame = new Vector2[0];

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is ever reported as held; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && heldLastFrame && !held;
        // Finger i is the i-th point set: Began on its first frame, Moved or Stationary while it stays down,
        // Ended at its last point on the frame it is lifted, then gone.
        public static int touchCount => Math.Max(fingers.Length, fingersLastFrame.Length);
        public static Touch GetTouch(int index)
        {
            if (index >= fingers.Length) return new Touch { position = fingersLastFrame[index], phase = TouchPhase.Ended };
            if (index >= fingersLastFrame.Length) return new Touch { position = fingers[index], phase = TouchPhase.Began };
            return new Touch { position = fingers[index], phase = fingers[index] == fingersLastFrame[index] ? TouchPhase.Stationary : TouchPhase.Moved };
        }

        public static void SetMouse(Vector2 position, bool leftHeld) { mousePosition = position; held = leftHeld; }
        public static void SetTouches(params Vector2[] positions) => fingers = positions;

        internal static void EndFrame() { heldLastFrame = held; fingersLastFrame = fingers; }
        internal static void Reset() { held = heldLastFrame = false; mousePosition = Vector3.zero; fingers = fingersLastFrame = new Vector2[0]; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here, whereas Unity returns the real window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Cursor
    {
        /// <summary>
        /// Setting visible only stores the value; no cursor is shown or hidden.
        /// </summary>
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        // Settable in the stand-in: the host and tests choose the data folder.
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        public static int loadedLevel => SceneManagement.SceneManager.GetActiveScene().buildIndex;
    }

    // Prints to standard output and appends to the player's log, Application.dataPath/output_log.txt.
    public static class Debug
    {
        public static void Log(object message) => Write(message);
        /// <summary>
        /// Warnings and errors are written exactly like plain messages here, whereas Unity tags
        /// each message with its type.
        /// </summary>
        public static void LogWarning(object message) => Write(message);
        public static void LogError(object message) => Write(message);
        public static void LogException(Exception exception) => Write(exception);

        static void Write(object message)
        {
            Console.WriteLine(message);
            try { File.AppendAllText(Path.Combine(Application.dataPath, "output_log.txt"), message + Environment.NewLine); }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }
    }
}
