// Stand-in for the Unity engine: the player loop (script life, coroutines, invokes, scenes, object
// destruction, Instantiate's copy) and the host side that Unity's editor and player would be: it
// registers scenes by name with a method that builds their objects, steps frames of a fixed length,
// and sends clicks, collisions, triggers and pointer moves to the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal class SceneRecord
    {
        public string name;
        public int buildIndex;
    }

    internal static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }

        internal static readonly Dictionary<string, (int index, Action build)> registered = new Dictionary<string, (int, Action)>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<SceneRecord> loaded = new List<SceneRecord>();
        internal static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> sceneOps = new List<AsyncOperation>();
        internal static readonly SceneRecord dontDestroyScene = new SceneRecord { name = "DontDestroyOnLoad", buildIndex = -1 };
        internal static SceneRecord activeScene, building;
        internal static int frame;

        internal static void Reset()
        {
            foreach (GameObject g in roots.ToList()) DestroyNow(g);
            roots.Clear(); loaded.Clear(); destroyQueue.Clear(); invokes.Clear(); coroutines.Clear(); sceneOps.Clear();
            building = null;
            activeScene = new SceneRecord { name = "Untitled", buildIndex = -1 };
            loaded.Add(activeScene);
            frame = 0;
        }

        internal static IEnumerable<GameObject> AllObjects() => roots.ToList().SelectMany(r => r.Tree(true));

        internal static List<T> Live<T>() => AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
        static IEnumerable<MonoBehaviour> Running() => Live<MonoBehaviour>();

        // ---- script life ----
        static readonly Dictionary<(Type, string), MethodInfo> lifeMethods = new Dictionary<(Type, string), MethodInfo>();

        internal static object Call(MonoBehaviour mb, string name)
        {
            Type type = mb.GetType();
            if (!lifeMethods.TryGetValue((type, name), out MethodInfo m))
            {
                m = null;
                for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                lifeMethods[(type, name)] = m;
            }
            if (m == null) return null;
            object result = Guard(() => m.Invoke(mb, null), mb, name);
            if (result is IEnumerator routine) mb.StartCoroutine(routine);
            return result;
        }

        /// <summary>Like Unity, an exception in a script is logged and the game goes on.</summary>
        internal static object Guard(Func<object> f, Object where, string what)
        {
            try { return f(); }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                Debug.LogError("Exception in " + where?.name + "." + what + ": " + inner);
                return null;
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awake)
            {
                mb.awake = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy) CallEnable(mb);
        }

        internal static void CallEnable(MonoBehaviour mb) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
        internal static void CallDisable(MonoBehaviour mb) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }

        /// <summary>Runs Awake and OnEnable on an object tree that has become active in a scene.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (GameObject g in go.Tree(false).ToList())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (g.activeInHierarchy && !mb.destroyed) Wake(mb);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject g in go.Tree(true).ToList())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.onEnableCalled) CallDisable(mb);
                    StopCoroutines(c => c.owner == mb);
                }
        }

        /// <summary>A new object (or copy) in a running scene wakes at once.</summary>
        internal static void Enter(GameObject go)
        {
            if (go.live && go.activeInHierarchy && go.scene != building) Activate(go);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in go.Tree(true).Reverse().ToList())
                {
                    foreach (Component c in g.components.ToList()) DestroyComponent(c);
                    g.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnableCalled) CallDisable(mb);
                if (mb.awake) Call(mb, "OnDestroy");
                StopCoroutines(r => r.owner == mb);
                invokes.RemoveAll(i => i.owner == mb);
            }
            c.destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy || !owner.gameObject.live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.Where(c => which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static void Advance(Coroutine c)
        {
            c.waitFor = null; c.endOfFrame = false; c.resumeTime = 0f;
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
                IEnumerator top = c.stack.Peek();
                object more = Guard(() => top.MoveNext(), c.owner, "coroutine");
                if (!(more is bool b)) { c.done = true; coroutines.Remove(c); return; }
                if (!b) { c.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: c.resumeTime = Time.time + w.seconds; c.resumeFrame = frame + 1; return;
                    case WaitForEndOfFrame _: c.endOfFrame = true; return;
                    case Coroutine co: if (co.done) continue; c.waitFor = co; return;
                    case AsyncOperation op: if (op.isDone) continue; c.waitFor = op; return;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    default: c.resumeFrame = frame + 1; return;
                }
            }
        }

        static bool Finished(object w) => w is Coroutine co ? co.done : w is AsyncOperation op && op.isDone;

        static void ResumeCoroutines(bool endOfFrame, object waitingOn = null)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
                if (waitingOn != null ? c.waitFor == waitingOn && Finished(waitingOn)
                    : c.endOfFrame == endOfFrame && (c.waitFor == null ? frame >= c.resumeFrame && Time.time >= c.resumeTime : Finished(c.waitFor)))
                    Advance(c);
            }
        }

        // ---- scenes ----
        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            if (!registered.TryGetValue(name, out var entry)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject g in roots.Where(r => r.scene != dontDestroyScene).ToList()) DestroyNow(g);
                loaded.Clear();
            }
            var rec = new SceneRecord { name = name, buildIndex = entry.index };
            loaded.Add(rec);
            if (mode == LoadSceneMode.Single || activeScene == null || !loaded.Contains(activeScene)) activeScene = rec;
            building = rec;
            try { entry.build(); }
            finally { building = null; }
            foreach (GameObject g in roots.Where(r => r.scene == rec).ToList()) Enter(g);
        }

        internal static void Unload(SceneRecord rec)
        {
            loaded.Remove(rec);
            foreach (GameObject g in roots.Where(r => r.scene == rec).ToList()) DestroyNow(g);
            if (activeScene == rec) activeScene = loaded.FirstOrDefault();
        }

        // ---- the frame ----
        internal static void Frame()
        {
            frame++;
            // Once allowed, a queued load finishes whole at the start of the next frame; Unity
            // loads in the background, often over several frames.
            while (sceneOps.Count > 0 && sceneOps[0].allowSceneActivation)
            {
                AsyncOperation op = sceneOps[0];
                sceneOps.RemoveAt(0);
                LoadNow(op.sceneName, op.mode);
                op.isDone = true;
                ResumeCoroutines(false, op);
            }
            RunStarts();
            // FixedUpdate runs exactly once per frame here; Unity runs it as many times as fixed
            // time steps fit into the frame, which can be none or several.
            RunAll("FixedUpdate");
            RunAll("Update");
            foreach (Invocation i in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Contains(i) || i.owner.destroyed) continue;
                if (i.repeat >= 0f) i.due += Math.Max(i.repeat, 1e-6f);
                else invokes.Remove(i);
                MethodInfo m = Messages.Find(i.owner.GetType(), i.method, null);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Guard(() => m.Invoke(i.owner, m.GetParameters().Length == 0 ? null : new object[] { null }), i.owner, i.method);
            }
            ResumeCoroutines(false);
            foreach (Behaviour b in Live<Behaviour>())
                if (b.enabled && !b.destroyed) b.EngineUpdate();
            RunAll("LateUpdate");
            // OnGUI runs once a frame here; Unity calls it for each GUI event, at least a layout
            // and a repaint pass per frame.
            GUI.labels.Clear();
            RunAll("OnGUI");
            ResumeCoroutines(true);
            foreach (var d in destroyQueue.Where(d => d.due <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
        }

        /// <summary>Start for each script that has not started yet, as before a frame or a new object's first contact.</summary>
        internal static void RunStarts()
        {
            foreach (MonoBehaviour mb in Running())
                if (mb.awake && mb.enabled && !mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
        }

        static void RunAll(string method)
        {
            foreach (MonoBehaviour mb in Running())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, method);
        }
    }

    /// <summary>Instantiate's copy: the object tree with its components' serialized fields, references
    /// inside the copied tree pointing at the copies.</summary>
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Transform TransformOf(Object o) => o is GameObject g ? g.transform : ((Component)o).transform;

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, from.GetType(), map);
            copy.SetScene(parent != null ? parent.gameObject.scene : Engine.building ?? Engine.activeScene);
            if (parent != null) copy.transform.SetParent(parent, false);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, null) { tag = src.tag };
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            foreach (Component c in src.components)
            {
                Component n = c is Transform && !(c is RectTransform) ? go.transform : go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                if (c is Transform t)
                {
                    n.transform.localPosition = t.localPosition;
                    n.transform.localRotation = t.localRotation;
                    n.transform.localScale = t.localScale;
                    if (t is RectTransform r) ((RectTransform)n).sizeDelta = r.sizeDelta;
                }
                map[c] = n;
            }
            foreach (Transform child in src.transform)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>As Unity's serializer does for a new script: its serialized strings, arrays, lists
        /// and plain serializable classes are never null.</summary>
        internal static void InitSerialized(object o, int depth)
        {
            for (Type t = o.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    Type ft = f.FieldType;
                    if (!Serialized(f, false) || f.GetValue(o) != null || typeof(Object).IsAssignableFrom(ft)) continue;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (ft.IsClass && ft.IsSerializable && depth < 7 && ft.GetConstructor(Type.EmptyTypes) != null)
                        InitSerialized(v = Activator.CreateInstance(ft), depth + 1);
                    if (v != null) f.SetValue(o, v);
                }
        }

        static bool Serialized(FieldInfo f, bool stubType) =>
            !f.IsNotSerialized && !f.IsInitOnly && (stubType || f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                bool stubType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (Serialized(f, stubType)) f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object c) ? c : o;
                case string _: return v;
                // Unity's serializer does not copy delegate fields; here each one is copied, and
                // rebound to the copy of its target when that target is in the copied tree.
                case Delegate d: return d.Target != null && map.TryGetValue(d.Target, out object target)
                        ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list) copy.Add(Remap(item, map));
                    return copy;
            }
            Type type = v.GetType();
            if (type.IsClass && (type.IsSerializable || type.Assembly == typeof(Engine).Assembly))
            {
                object n = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, n, type, map);
                return n;
            }
            return v;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool endOfFrame, done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal LoadSceneMode mode;
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
        public override bool keepWaiting => Time.unscaledTime < until;
    }
}

namespace UnityStandIn
{
    /// <summary>The host's part: what Unity's player would do around the game's scripts.</summary>
    public static class Host
    {
        /// <summary>The length of one frame in seconds; runs repeat exactly, never the wall clock.</summary>
        public static float FrameTime = 0.02f;

        /// <summary>Every message the scripts logged (Debug.Log), in order.</summary>
        public static List<string> Log => Debug.messages;
        public static bool Verbose { get => Debug.echo; set => Debug.echo = value; }

        /// <summary>Clears all scenes, objects and engine state, as a fresh start of the player.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            GUI.labels.Clear();
            AudioListener.volume = 1f;
            UnityEngine.Random.InitState(0);
            Debug.messages.Clear();
        }

        public static void RegisterScene(string name, int buildIndex, Action build) => Engine.registered[name] = (buildIndex, build);

        /// <summary>Loads a scene at once as the player does at launch.</summary>
        public static void LoadScene(string name) => Engine.LoadNow(name, LoadSceneMode.Single);

        /// <summary>An object that is in no scene: it never runs, and Instantiate copies it.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, null);

        public static void Step()
        {
            Time.Advance(FrameTime);
            Engine.Frame();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Step();
        }

        /// <summary>The labels GUI.Label drew in the last frame.</summary>
        public static IReadOnlyList<string> Labels => GUI.labels;

        public static string ActiveSceneName => Engine.activeScene?.name;

        /// <summary>All objects in loaded scenes, active or not, for a host that looks one up.</summary>
        public static IEnumerable<GameObject> Objects => Engine.AllObjects();

        /// <summary>A click on the object's collider (OnMouseDown). A click, collision or trigger first
        /// runs the Start of scripts not yet started, as Unity does before a new object can be touched.</summary>
        public static void Click(GameObject target)
        {
            Engine.RunStarts();
            Messages.Send(target, "OnMouseDown", null);
        }

        /// <summary>other collides with target: target's scripts get OnCollisionEnter with other and the contact point.</summary>
        public static void Collide(GameObject target, GameObject other, Vector3 point)
        {
            Engine.RunStarts();
            // The contact normal is always up and there is just one contact, whatever the two
            // objects' shapes, unlike Unity's contacts from real geometry.
            var collision = new Collision { gameObject = other, contacts = new[] { new ContactPoint { point = point, normal = Vector3.up } } };
            Messages.Send(target, "OnCollisionEnter", collision);
        }

        /// <summary>other enters target's trigger: target's scripts get OnTriggerEnter with other's collider.</summary>
        public static void Trigger(GameObject target, GameObject other)
        {
            Engine.RunStarts();
            // A collider is added to other when it has none; Unity sends trigger messages only
            // between objects that both have colliders.
            Messages.Send(target, "OnTriggerEnter", other.GetComponent<Collider>() ?? other.AddComponent<Collider>());
        }

        /// <summary>Puts the pointer (mouse and one finger) at a screen position for the next frame.</summary>
        public static void Pointer(float x, float y, bool down) => Input.Set(new Vector3(x, y, 0), down);
    }
}
