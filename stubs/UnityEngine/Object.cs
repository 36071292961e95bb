// Stand-in of the Unity engine (UnityEngine.dll), written for these scripts: Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform and the attributes. Only the members the scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;

        public virtual string name { get; set; }

        // Unity's null: a destroyed object, or a component made with new and on no GameObject, compares equal to null and is false.
        internal static bool IsNull(Object o) => o is null || o.destroyed || o is Component { go: null };
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj) => Player.toDestroy.Add(obj);
        public static T Instantiate<T>(T original) where T : Object => (T)Player.Clone(original);
        public static T FindObjectOfType<T>() where T : Object =>
            Player.components.Where(c => !c.destroyed && c.go.activeInHierarchy).OfType<T>().FirstOrDefault();

        /// <summary>
        /// Here the object's root is kept across scene loads whatever object is passed, while Unity
        /// applies this only to root GameObjects or components on them and warns for the rest.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.go.sceneIndex = Player.DontDestroyOnLoadScene;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool prefab;
        internal int sceneIndex;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneIndex = Player.active.buildIndex;
            Attach(new Transform());
            Player.roots.Add(transform);
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => !prefab && !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            Player.components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            if (type == typeof(RectTransform))
                return transform is RectTransform rt ? rt : transform.BecomeRect();
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (!Player.building && activeInHierarchy) Player.Awake(c);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy) found.AddRange(components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in transform) found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return found.ToArray();
        }

        /// <summary>
        /// Only Awake runs on activation here; unlike Unity, OnEnable and OnDisable are never
        /// called, neither on SetActive nor when a Behaviour's enabled changes.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && activeInHierarchy && !Player.building) Player.AwakeAll(this);
        }

        // Calls every method of that name, public or not, on this object's components (animation events use it).
        public void SendMessage(string methodName)
        {
            foreach (var c in components.ToArray())
                if (!c.destroyed) Player.Call(c, methodName);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go?.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine, null);

        // A method started by name that returns null has simply run.
        public Coroutine StartCoroutine(string methodName) =>
            Player.Call(this, methodName) is IEnumerator routine ? Player.StartCoroutine(this, routine, methodName) : null;

        public void StopCoroutine(string methodName) =>
            Player.routines.RemoveAll(r => r.owner == (object)this && r.methodName == methodName);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Player.invokes.Add(new Player.Invoke { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// World position is the plain sum of local positions up the parent chain; unlike Unity,
        /// parent rotation and scale play no part.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            Siblings.Remove(this);
            parentTransform = p;
            if (worldPositionStays) position = world;
            if (p == null) { Player.roots.Add(this); return; }
            p.children.Add(this);
            if (p.go.prefab) MarkPrefab(this);
            else if (go.activeInHierarchy && !Player.building) Player.AwakeAll(go);
        }

        static void MarkPrefab(Transform t)
        {
            t.go.prefab = true;
            foreach (var child in t.children) MarkPrefab(child);
        }

        internal List<Transform> Siblings => parent == null ? Player.roots : parent.children;
        public Transform root => parent == null ? this : parent.root;

        public void SetAsFirstSibling() { Siblings.Remove(this); Siblings.Insert(0, this); }
        public void SetAsLastSibling() { Siblings.Remove(this); Siblings.Add(this); }

        // AddComponent<RectTransform>() turns the object's Transform into a RectTransform, as in Unity.
        internal RectTransform BecomeRect()
        {
            var rt = new RectTransform { localPosition = localPosition, localScale = localScale, parentTransform = parentTransform, children = children };
            rt.go = go;
            go.components[0] = rt;
            int index = Player.components.IndexOf(this), sibling = Siblings.IndexOf(this);
            if (index >= 0) Player.components[index] = rt;   // a prefab's parts leave the list after their first frame
            if (sibling >= 0) Siblings[sibling] = rt;         // a prefab or a clone being made is in no list
            foreach (var child in children) child.parentTransform = rt;
            return rt;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// Built from sizeDelta and pivot alone, whereas Unity also uses the anchors, so the two
        /// agree only when the anchors meet at one point.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here; Unity's attribute keeps it in its header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)] public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
