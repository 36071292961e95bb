// Stand-in of the Unity engine: the player loop, coroutines, Instantiate and scene loading. Player is the stand-in's
// own class, for the host and the tests; the rest (SceneManager, Scene, AsyncOperation, Resources, the yield
// instructions) are Unity's members that the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        internal const int DontDestroyOnLoadScene = -2;
        internal static List<Transform> roots = new List<Transform>();
        internal static List<Component> components = new List<Component>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<Invoke> invokes = new List<Invoke>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static List<(string name, Action build)> build = new List<(string, Action)>();
        internal static Scene active = new Scene { buildIndex = -1, name = "" };
        internal static int pendingLoad = -1;
        internal static bool building;
        static int frame;

        internal class Invoke
        {
            public Component owner;
            public string method;
            public float due, rate;
        }

        public static IEnumerable<GameObject> Roots => roots.Select(t => t.go).ToList();

        // A template outside the scene: no lifecycle, not found; Instantiate makes live copies.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name) { prefab = true };
            roots.Remove(go.transform);
            return go;
        }

        public static void Reset()
        {
            foreach (var t in roots.ToList()) DestroyNow(t.go);
            components.Clear(); routines.Clear(); invokes.Clear(); toDestroy.Clear(); operations.Clear(); build.Clear();
            active = new Scene { buildIndex = -1, name = "" };
            pendingLoad = -1;
            frame = 0;
            Time.Reset();
            Animator.Reset();
            Input.Reset();
            Random.InitState(0);
            Cursor.visible = true;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Frame();
        }

        /// <summary>
        /// Each frame runs only Start, Update, invokes, animation events and coroutines; unlike
        /// Unity, FixedUpdate, LateUpdate, OnEnable, OnDisable and OnDestroy are never called.
        /// </summary>
        public static void Frame()
        {
            frame++;
            Time.Advance(1f / 60f);
            var begun = operations.ToList();   // one begun during this frame progresses from the next
            foreach (var b in Live())
                if (b.awoken && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in Live())
                if (b.started) Call(b, "Update");
            foreach (var i in invokes.ToList())
            {
                if (i.owner.destroyed) invokes.Remove(i);
                else if (Time.time >= i.due) { i.due += i.rate; Call(i.owner, i.method); }
            }
            Animator.SendDueEvents();
            Resume(false);
            foreach (var op in begun)
            {
                op.progress = Math.Min(1f, op.progress + op.step);
                if (op.progress < 1f) continue;
                op.isDone = true;
                operations.Remove(op);
                if (op.scene >= 0) pendingLoad = op.scene;
            }
            Resume(true);
            DestroyPending();
            if (pendingLoad >= 0) SwitchScene();
            components.RemoveAll(c => c.destroyed || c.go.prefab);
            Input.EndFrame();
        }

        public static void Quit()
        {
            foreach (var c in components.ToList())
                if (!c.destroyed && !c.go.prefab) Call(c, "OnApplicationQuit");
        }

        static IEnumerable<MonoBehaviour> Live() =>
            components.OfType<MonoBehaviour>().Where(b => !b.destroyed && b.enabled && b.go.activeInHierarchy).ToList();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Calls a message (Awake, Update, an animation event...) of any visibility; an exception is logged, as Unity does.
        internal static object Call(Component c, string name)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            try { return m?.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Awake(Component c)
        {
            c.awoken = true;
            if (c is MonoBehaviour) Call(c, "Awake");
        }

        internal static void AwakeAll(GameObject go)
        {
            foreach (var c in go.GetComponentsInChildren<Component>())
                if (!c.awoken && !c.destroyed) Awake(c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            routines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { co.done = true; routines.Remove(co); return; }
            co.wait = co.routine.Current;
            co.waitFrame = frame;
            if (co.wait is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var co in routines.ToList())
            {
                if (co.owner.destroyed) { routines.Remove(co); continue; }
                if (!routines.Contains(co) || (co.wait is WaitForEndOfFrame) != endOfFrame) continue;
                bool ready = co.wait switch
                {
                    WaitForSeconds _ => Time.time >= co.waitUntil,
                    Coroutine nested => nested.done,
                    AsyncOperation op => op.isDone,
                    WWW www => www.isDone,
                    _ => endOfFrame || frame > co.waitFrame,
                };
                if (ready) Step(co);
            }
        }

        static void DestroyPending()
        {
            foreach (var o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
        }

        /// <summary>
        /// Marks the object destroyed without calling OnDestroy, which Unity calls on each of its
        /// scripts.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.go);
                go.transform.Siblings.Remove(go.transform);
                foreach (var c in go.components) c.destroyed = true;
            }
            else if (o is Component c) c.go.components.Remove(c);
            o.destroyed = true;
        }

        static void SwitchScene()
        {
            int index = pendingLoad;
            pendingLoad = -1;
            foreach (var t in roots.ToList())
                if (t.go.sceneIndex != DontDestroyOnLoadScene) DestroyNow(t.go);
            active = new Scene { buildIndex = index, name = build[index].name };
            building = true;
            try { build[index].build(); }
            finally { building = false; }
            foreach (var c in components.ToList())
                if (!c.awoken && !c.destroyed && c.go.activeInHierarchy) Awake(c);
            DestroyPending();
        }

        // Instantiate: a copy of the hierarchy with its components, fields copied and references into the copied
        // hierarchy pointed at the copy's own parts; Awake runs on the copy.
        internal static Object Clone(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneObject(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            roots.Add(copy.transform);
            if (!building && copy.activeInHierarchy) AwakeAll(copy);
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            roots.Remove(copy.transform);
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            if (source.transform is RectTransform) copy.AddComponent<RectTransform>();
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform)
            {
                var childCopy = CloneObject(child.go, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Copies every instance field not marked NonSerialized, private fields without
        /// SerializeField included, while Unity's Instantiate copies only the fields it serializes.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) array.SetValue(Remap(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Remap(item, map));
                    return newList;
                // Other reference values, such as instances of plain classes, are shared by the
                // original and the copy, whereas Unity gives the copy its own instance of each
                // serializable class field.
                default:
                    return value;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object wait;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;
    }

    // Progress rises by `step` each frame; a scene load switches at the end of the frame that finishes it.
    public class AsyncOperation : YieldInstruction
    {
        internal float step;
        internal int scene = -1;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }

        internal static AsyncOperation Start(float step, int scene)
        {
            var op = new AsyncOperation { step = step, scene = scene };
            Player.operations.Add(op);
            return op;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Unloads nothing here: it only returns an operation that finishes at the end of the next
        /// frame.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Start(1f, -1);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        // The stand-in's own: the host gives the build's scene list, each with the builder that lays it out.
        public static void AddToBuild(string name, System.Action build) => Player.build.Add((name, build));

        public static Scene GetActiveScene() => Player.active;
        public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName));
        public static void LoadScene(int sceneBuildIndex) => Player.pendingLoad = sceneBuildIndex;
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(IndexOf(sceneName));
        /// <summary>
        /// A fixed step of 0.25 means the load always finishes on the fourth frame after the call
        /// (0.25, 0.5, 0.75, 1), whatever the scene, whereas Unity's time depends on the load.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => AsyncOperation.Start(0.25f, sceneBuildIndex);

        static int IndexOf(string name)
        {
            int index = Player.build.FindIndex(s => s.name == name);
            // An unknown name throws here; Unity logs an error and loads nothing.
            if (index < 0) throw new System.ArgumentException("Scene '" + name + "' is not in the build");
            return index;
        }
    }
}
