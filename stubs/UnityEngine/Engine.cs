// Stand-in for the Unity engine's player loop: the host (example/ or a test) registers scenes and prefabs,
// then drives frames with Engine.Step/Run. Each frame: Start, trigger overlaps, Update, Invokes, coroutines,
// end of frame (WaitForEndOfFrame, Destroy, a pending level load).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameTime = 1f / 30f;
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>Every object of the scenes, active or not.</summary>
        public static IEnumerable<GameObject> All { get { return objects.ToList(); } }
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static readonly List<(float at, Action action)> realTimers = new List<(float, Action)>();
        internal static bool building;
        /// <summary>The exceptions that scripts threw in messages, invokes and coroutines.</summary>
        public static readonly List<Exception> errors = new List<Exception>();
        internal static string pendingLevel;
        internal static AsyncOperation pendingOperation;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at, repeat;
        }

        /// <summary>Builds a GameObject hierarchy that is an asset (a prefab): not in the scene, no messages, kept across loads.</summary>
        public static GameObject Asset(Func<GameObject> build)
        {
            GameObject go = Building(build);
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) { t.gameObject.asset = true; objects.Remove(t.gameObject); }
            return go;
        }

        /// <summary>Runs build with the messages held (as while a scene or a prefab is made), then as before.</summary>
        private static T Building<T>(Func<T> build)
        {
            bool wasBuilding = building;
            building = true;
            try { return build(); } finally { building = wasBuilding; }
        }

        /// <summary>Runs an action after some unscaled seconds of frames (the device's own time, as a video plays).</summary>
        public static void AfterRealtime(float seconds, Action action) { realTimers.Add((Time.realtimeSinceStartup + seconds, action)); }

        public static void Reset()
        {
            foreach (var go in objects.ToList()) Kill(go);
            objects.Clear(); errors.Clear(); invokes.Clear(); coroutines.Clear(); toDestroy.Clear(); touching.Clear(); realTimers.Clear();
            scenes.Clear(); prefabs.Clear();
            pendingLevel = null; pendingOperation = null; building = false;
            Time.Reset(); Input.keys.Clear();
            Application.Reset();
            PlayerPrefs.Reset();
            global::Localization.Reset();
            Notification.scheduled.Clear();
            UnbiasedTime.Instance.offset = System.TimeSpan.Zero;
            AndroidJavaObject.calls.Clear();
            foreach (Type t in typeof(Engine).Assembly.GetTypes().Where(t => t.IsDefined(typeof(JavaClassAttribute))))
                t.GetMethod("Reset", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(null, null);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / frameTime - 1e-4);
            for (int i = 0; i < frames && !Application.quitting; i++) Step();
        }

        public static void Step()
        {
            Time.BeginFrame();
            foreach (var b in Behaviours().Where(b => b.Live && !b.started).ToList())
            {
                if (!b.Live || b.started) continue;
                b.started = true;
                Messages.Send(b, "Start", null);
            }
            Physics();
            // The loop sends only Start and Update; FixedUpdate, LateUpdate and OnGUI, which Unity
            // also sends each frame, go out nowhere in this loop.
            foreach (var b in Behaviours().ToList()) if (b.Live && b.started) Messages.Send(b, "Update", null);
            RunInvokes();
            foreach (var c in coroutines.ToList()) if (!c.done && !(c.waitFor is WaitForEndOfFrame) && Ready(c)) Resume(c);
            foreach (var c in coroutines.ToList()) if (!c.done && c.waitFor is WaitForEndOfFrame) Resume(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var t in realTimers.Where(t => t.at <= Time.realtimeSinceStartup).ToList()) { realTimers.Remove(t); t.action(); }
            foreach (var o in toDestroy.ToList()) { toDestroy.Remove(o); Kill(o); }
            Input.keys.Clear();
            if (pendingLevel != null) Load();
        }

        internal static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>());
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in objects.ToList())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components) if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) yield return c;
            }
        }

        /// <summary>Sends Awake/OnEnable/OnDisable to the behaviours under go whose live state changed.</summary>
        internal static void Refresh(GameObject go)
        {
            if (building || go.asset) return;
            foreach (var b in go.GetComponentsInChildren<Behaviour>(true))
            {
                bool live = b.Live;
                if (live && !b.awoken) { b.awoken = true; Messages.Send(b, "Awake", null); }
                if (b.Live && !b.onEnabled) { b.onEnabled = true; Messages.Send(b, "OnEnable", null); }
                else if (!b.Live && b.onEnabled && !b.destroyed)
                {
                    b.onEnabled = false;
                    Messages.Send(b, "OnDisable", null);
                    if (!b.gameObject.activeInHierarchy) foreach (var c in coroutines) if (c.owner == (object)b) c.done = true;
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        /// <summary>
        /// Removal sends OnDisable only; Unity also sends OnDestroy to each destroyed behaviour.
        /// </summary>
        private static void Kill(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is Component comp && !(comp is Transform))
            {
                if (comp is Behaviour b && b.onEnabled) { b.onEnabled = false; Messages.Send(b, "OnDisable", null); }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                return;
            }
            // A Transform passed here takes its whole object down with it, while Unity refuses to
            // destroy a Transform and logs an error.
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            foreach (var b in go.GetComponentsInChildren<Behaviour>(true).Where(b => b.onEnabled))
            {
                b.onEnabled = false;
                Messages.Send(b, "OnDisable", null);
            }
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.destroyed = true;
                foreach (var c in t.gameObject.components) c.destroyed = true;
                objects.Remove(t.gameObject);
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            invokes.RemoveAll(i => i.owner.destroyed);
            foreach (var c in coroutines) if (c.owner.destroyed) c.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }

        private static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToList())
            {
                if (!invokes.Contains(inv) || inv.owner.destroyed) continue;
                if (inv.repeat >= 0f) inv.at += Math.Max(inv.repeat, frameTime); else invokes.Remove(inv);
                Messages.Send(inv.owner, inv.method, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        private static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                // A WWW counts as ready at the first check after the yield, once Wait has
                // returned, so the coroutine resumes that same frame; in Unity the coroutine waits
                // until the download has finished.
                case WWW www: www.Wait(); return true;
                case AsyncOperation op: return op.isDone;
                case Coroutine inner: return inner.done;
                default: return true;
            }
        }

        private static void Resume(Coroutine c)
        {
            if (c.owner.destroyed) { c.done = true; return; }
            try { if (!c.routine.MoveNext()) { c.done = true; return; } }
            catch (Exception e) { c.done = true; errors.Add(e); Debug.LogError(e); return; }
            c.waitFor = c.routine.Current;
            if (c.waitFor is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        private static void Physics()
        {
            var colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>())
                .Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject) continue;
                    // Overlap is a sphere-distance test, made once per frame on every pair of
                    // enabled colliders, with no Rigidbody needed and isTrigger ignored. Unity
                    // needs a Rigidbody on one side and sends OnCollisionEnter to colliders that
                    // are not triggers.
                    if (Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (!a.destroyed && !b.destroyed)
                    {
                        // Only OnTriggerEnter goes out; Unity also sends OnTriggerStay while a
                        // pair overlaps and OnTriggerExit when it parts.
                        a.gameObject.SendMessage("OnTriggerEnter", b);
                        b.gameObject.SendMessage("OnTriggerEnter", a);
                    }
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Load()
        {
            string level = pendingLevel;
            AsyncOperation op = pendingOperation;
            pendingLevel = null; pendingOperation = null;
            if (!scenes.TryGetValue(level, out Action builder))
            {
                Debug.LogError("Level '" + level + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var root in objects.Where(o => o.transform.parent == null).ToList())
                if (!root.GetComponentsInChildren<Transform>(true).Any(t => t.gameObject.kept)) Kill(root);
            var before = new HashSet<GameObject>(objects);
            Building(() => { builder(); return level; });
            Application.loadedLevelName = level;
            foreach (var go in objects.Where(o => !before.Contains(o) && o.transform.parent == null).ToList()) Refresh(go);
            if (op != null) op.isDone = true;
        }

        /// <summary>Loads a level at once, as the engine does for the first scene.</summary>
        public static void LoadFirst(string level)
        {
            pendingLevel = level;
            Load();
        }

        internal static Object Clone(Object original)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = Building(() =>
            {
                GameObject tree = CloneTree(source, map);
                tree.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) Serialization.CopyFields(from, pair.Value, map);
                return tree;
            });
            Refresh(copy);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = copy;
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parent = copy.transform;
                childCopy.transform.localPosition = child.localPosition;
            }
            return copy;
        }
    }

    /// <summary>Calls a message method by name, of any visibility, as Unity does.</summary>
    public static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Methods(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !list.Any(l => l.GetBaseDefinition() == m.GetBaseDefinition())));
            return cache[(type, name)] = list.ToArray();
        }

        /// <summary>Calls the method whose parameters take the arguments; false when there is none.</summary>
        public static bool Call(object target, string name, params object[] args)
        {
            foreach (var m in Methods(target.GetType(), name))
            {
                var ps = m.GetParameters();
                if (ps.Length != args.Length) continue;
                bool fits = true;
                for (int i = 0; i < ps.Length; i++)
                    if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) fits = false;
                if (!fits) continue;
                Invoke(target, m, args);
                return true;
            }
            return false;
        }

        internal static void Send(object target, string name, object value)
        {
            if (value != null && Call(target, name, value)) return;
            var m = Methods(target.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m != null) Invoke(target, m, new object[0]);
        }

        private static void Invoke(object target, MethodInfo m, object[] args)
        {
            object result;
            try { result = m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                // As in Unity: the exception is logged and the frame goes on.
                Engine.errors.Add(e.InnerException);
                Debug.LogError(e.InnerException);
                return;
            }
            // Any message method that returns an IEnumerator runs as a coroutine here, Update
            // included, whereas Unity rejects Update as a coroutine with a script error.
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
        }
    }

    /// <summary>Serialized fields as Unity fills and copies them.</summary>
    internal static class Serialization
    {
        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly) yield return f;
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsSerializable && !t.IsArray && !(t.IsGenericType);
        }

        internal static void SetDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(target) != null) continue;
                if (t == typeof(string)) f.SetValue(target, string.Empty);
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    object value = Activator.CreateInstance(t, true);
                    SetDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        private static object Copy(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(Copy(item, map));
                    return copy;
            }
            // A field of a type Unity does not serialize, such as a Dictionary, is shared by
            // reference with the clone. Unity leaves such a field as the new object's constructor
            // sets it.
            if (!IsSerializableClass(value.GetType())) return value;
            object clone = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
