// The engine stand-in's host side (not Unity API): the scene registry, the lifecycle in Unity's order, the frame
// loop (Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, end of frame, Destroy), Instantiate's clone,
// the scene table behind Application.LoadLevel*, trigger contacts, and the settings that start/ and tests fill.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        // ---- settings ----
        /// <summary>Scene name -> code that creates that scene's root objects (the scenes of the build, in order).</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Host name (or host:port) in a URL -> "127.0.0.1:port" that WWW really calls.</summary>
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public static string ResourcesPath = FindResources();
        public static string DataPath = Path.Combine(Path.GetTempPath(), "game-data");
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent");
        public static string PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "game-persistent", "playerprefs.txt");
        public static float FrameRate = 30f;
        public static bool QuitRequested;
        /// <summary>What Application.platform answers (the start sets Android for a publisher whose bridge runs only there).</summary>
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// The Java classes that AndroidJavaClass reaches on Android: class name -> its stand-in, which answers a member's
        /// name and arguments (its static members and those of the Java objects it hands out, which are such answerers too).
        /// </summary>
        public static readonly Dictionary<string, Func<string, object[], object>> JavaClasses = new Dictionary<string, Func<string, object[], object>>();

        private static string FindResources()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "Assets", "Resources");
                if (Directory.Exists(p)) return p;
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources");
        }

        // ---- scene registry ----
        private static readonly List<GameObject> all = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static int suspend;

        internal static void Register(GameObject go) { all.Add(go); }

        public static IEnumerable<GameObject> AllSceneObjects() { return all.Where(g => !g.destroyed).ToArray(); }

        public static IEnumerable<GameObject> Roots()
        {
            return all.Where(g => !g.destroyed && g.transform.parent == null).ToArray();
        }

        internal static void SetAssetState(GameObject go, bool asset)
        {
            foreach (GameObject g in GameObject.Subtree(go))
            {
                if (g.isAsset == asset) continue;
                g.isAsset = asset;
                if (asset) all.Remove(g);
                else
                {
                    all.Add(g);
                    foreach (Component c in g.components) if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
                }
            }
        }

        // ---- lifecycle ----
        private static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            string key = type.FullName + "::" + name + (value == null ? "" : "+");
            MethodInfo found;
            if (messageCache.TryGetValue(key, out found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
            {
                MethodInfo[] candidates = t.GetMethods(flags).Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == (value == null ? 0 : 1)) ?? candidates.FirstOrDefault();
            }
            messageCache[key] = found;
            return found;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            if (args == null && m.GetParameters().Length == 1)
                args = new[] { m.GetParameters()[0].HasDefaultValue ? m.GetParameters()[0].DefaultValue : null };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        private static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMessage(mb.GetType(), message, null);
            if (m == null) return;
            object r = Invoke(mb, m, null);
            if (r is IEnumerator && message == "Start") StartCoroutine(mb, (IEnumerator)r, null);
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.isAsset) return;
            behaviours.Add(mb);
            if (suspend == 0 && c.gameObject.activeInHierarchy) Wake(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        /// <summary>Awake and OnEnable for every object under these roots that is active and has not had them.</summary>
        internal static void ActivatePending(IEnumerable<GameObject> roots)
        {
            if (suspend > 0) return;
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject go in GameObject.Subtree(root).ToArray())
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour) Wake((MonoBehaviour)c);
                }
        }

        internal static void HierarchyActivationChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset || suspend > 0) return;
            if (nowActive) { ActivatePending(new[] { go }); return; }
            foreach (GameObject g in GameObject.Subtree(go).ToArray())
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    StopCoroutines(mb, co => true);
                    if (mb.onEnableCalled)
                    {
                        mb.onEnableCalled = false;
                        Call(mb, "OnDisable");
                    }
                }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.gameObject == null || !mb.awoken || !mb.gameObject.activeInHierarchy || suspend > 0) return;
            if (mb.enabled && !mb.onEnableCalled) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
            else if (!mb.enabled && mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
        }

        /// <summary>Builds objects with the lifecycle held back (as a scene or prefab loads), then wakes them.</summary>
        public static void Build(Action build)
        {
            suspend++;
            try { build(); }
            finally { suspend--; }
            ActivatePending(Roots());
        }

        // ---- destroy ----
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                GameObject[] tree = GameObject.Subtree(go).ToArray();
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray()) Teardown(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                    all.Remove(g);
                }
            }
            else if (comp != null)
            {
                // Destroying a Transform does nothing here and logs nothing, where Unity refuses
                // it with an error that says to destroy the game object instead.
                if (comp is Transform) return;
                Teardown(comp);
                comp.destroyed = true;
                if (comp.gameObject != null) comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        private static void Teardown(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            StopCoroutines(mb, co => true);
            CancelInvoke(mb, null);
            if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
            if (mb.awoken) Call(mb, "OnDestroy");
            behaviours.Remove(mb);
        }

        // ---- clone (Instantiate) ----
        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (srcGo == null)
            {
                // An original that is not a GameObject or component is copied shallowly, so its
                // reference fields stay shared with the original, where Unity's Instantiate copies
                // its serialized data.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.instanceId = new Object().instanceId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            suspend++;
            try
            {
                root = CloneTree(srcGo, parent, map, pairs);
                root.name = srcGo.name + "(Clone)";
                if (place) { root.transform.position = position; root.transform.rotation = rotation; }
                foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
            }
            finally { suspend--; }
            ActivatePending(new[] { root });
            return original is Component ? map[original] : root;
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, false, src.transform is RectTransform);
            go._activeSelf = src._activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            go.transform.CopyTransformValues(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                if (copy is MonoBehaviour) behaviours.Add((MonoBehaviour)copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.children.ToArray())
                CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) return false;
            if (f.FieldType.IsSubclassOf(typeof(Delegate))) return false;
            // Every field of the engine's own classes is copied, private and readonly ones
            // included, while other classes follow the public-or-SerializeField rule below.
            if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return true;
            if (f.IsInitOnly) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static IEnumerable<FieldInfo> InstanceFields(Type type, Type stopAt)
        {
            for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in InstanceFields(src.GetType(), typeof(Component)))
            {
                if (!IsSerialized(f)) continue;
                object v = CopyValue(f.GetValue(src), f.FieldType, map, 0);
                if (v != Keep) f.SetValue(dst, v);
            }
        }

        private static readonly object Keep = new object();

        private static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Type t = v.GetType();
            Object o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            // A UnityEvent is copied as a new empty event, so its persistent listeners are lost,
            // where Unity's clone keeps them.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t, true);
            if (v is Delegate || depth > 7) return Keep;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), t.GetElementType(), map, depth + 1);
                    copy.SetValue(e == Keep ? a.GetValue(i) : e, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in l)
                {
                    object e = CopyValue(item, t.GetGenericArguments()[0], map, depth + 1);
                    copy.Add(e == Keep ? item : e);
                }
                return copy;
            }
            if (t.IsValueType) return v;
            if (!t.IsSerializable && t.Assembly != typeof(Engine).Assembly) return Keep;
            object obj = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in InstanceFields(t, null))
            {
                if (!IsSerialized(f)) continue;
                object e = CopyValue(f.GetValue(v), f.FieldType, map, depth + 1);
                if (e != Keep) f.SetValue(obj, e);
            }
            return obj;
        }

        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }

        // ---- coroutines and Invoke ----
        internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Until }
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == (object)owner && !co.finished && match(co)) Finish(co);
        }

        private static void Finish(Coroutine co)
        {
            co.finished = true;
            coroutines.Remove(co);
        }

        private static void Advance(Coroutine co)
        {
            while (!co.finished)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); return; }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                co.waitingOn = y;
                co.resumeAt = frameCount;
                if (y is WaitForSeconds) { co.kind = Wait.Seconds; co.resumeAt = Time.time + ((WaitForSeconds)y).seconds; }
                else if (y is WaitForEndOfFrame) co.kind = Wait.EndOfFrame;
                else if (y is WaitForFixedUpdate) co.kind = Wait.Fixed;
                else if (y is Coroutine)
                {
                    if (((Coroutine)y).finished) continue;
                    co.kind = Wait.Until;
                }
                else if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                else if (y is WWW || y is AsyncOperation) co.kind = Wait.Until;
                else co.kind = Wait.Frame;
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.kind)
            {
                case Wait.Frame: return co.resumeAt < frameCount;
                case Wait.Seconds: return Time.time >= co.resumeAt;
                case Wait.Until:
                    object y = co.waitingOn;
                    if (y is Coroutine) return ((Coroutine)y).finished;
                    if (y is WWW) return ((WWW)y).isDone;
                    if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
                    return true;
                default: return false;
            }
        }

        private static void RunCoroutines(Wait phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.finished) continue;
                bool due = phase == Wait.Frame ? (co.kind != Wait.EndOfFrame && co.kind != Wait.Fixed && Ready(co))
                    : co.kind == phase && (phase != Wait.EndOfFrame || co.resumeAt <= frameCount);
                if (due) Advance(co);
            }
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour owner; public string method; public float at; public float repeat;
        }

        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e) || Time.time < e.at) continue;
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (e.repeat > 0f) e.at += e.repeat; else invokes.Remove(e);
                MethodInfo m = FindMessage(e.owner.GetType(), e.method, null);
                if (m != null) Invoke(e.owner, m, null);
                else Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        // ---- time ----
        internal static int frameCount;
        internal static float time, deltaTime, unscaledTime, fixedTime, timeScale = 1f, fixedDeltaTime = 0.02f;
        internal static bool inFixedUpdate;
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static float Realtime { get { return (float)clock.Elapsed.TotalSeconds; } }

        // ---- scenes ----
        internal static string loadedLevelName = "";
        internal static int loadedLevel;
        private static readonly List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();

        internal static AsyncOperation RequestLoad(string name, bool additive, bool async)
        {
            if (!Scenes.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            op.onActivate = () => LoadNow(name, additive);
            if (!async) op.allowSceneActivation = true;
            loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        /// <summary>Loads a scene at once: the non-persistent roots go (unless additive), then the table builds it.</summary>
        public static void LoadNow(string name, bool additive = false)
        {
            if (!additive)
                foreach (GameObject root in Roots())
                    if (!root.persistent) DestroyNow(root);
            loadedLevelName = name;
            loadedLevel = Scenes.Keys.ToList().IndexOf(name);
            Build(Scenes[name]);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                MethodInfo m = FindMessage(mb.GetType(), "OnLevelWasLoaded", loadedLevel);
                if (m != null) Invoke(mb, m, new object[] { loadedLevel });
            }
        }

        private static void RunLoads()
        {
            foreach (KeyValuePair<string, AsyncOperation> l in loads.ToArray())
            {
                AsyncOperation op = l.Value;
                // Each load takes two Steps: the first only raises progress to 0.9 and the next
                // activates it, even for LoadLevel, which Unity finishes by the next frame.
                if (op._progress < 0.9f) { op._progress = 0.9f; continue; }
                if (!op.allowSceneActivation) continue;
                loads.Remove(l);
                op.onActivate();
                op._progress = 1f;
                op._isDone = true;
            }
        }

        // ---- the frame ----
        /// <summary>Things to run on the main thread at the start of the next frame (console commands, tests).</summary>
        public static readonly Queue<Action> MainThread = new Queue<Action>();
        public static event Action BeforeUpdate;

        /// <summary>Runs one frame as Unity orders it.</summary>
        public static void Step()
        {
            frameCount++;
            // Time moves by a fixed 1/FrameRate per frame (0.0333 s at 30), however long the frame
            // really took, where Unity measures each frame; only the 0.3333 cap matches Unity's
            // default maximum delta time.
            deltaTime = Math.Min(1f / FrameRate, 0.3333f) * timeScale;
            time += deltaTime;
            unscaledTime += 1f / FrameRate;
            lock (MainThread)
                while (MainThread.Count > 0)
                {
                    Action a = MainThread.Dequeue();
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
                }
            Input.NextFrame();
            WWW.NextFrame();
            RunLoads();
            for (int i = 0; i < 3; i++)
            {
                MonoBehaviour[] pending = behaviours.Where(b => b.awoken && !b.started && !b.destroyed && b.isActiveAndEnabled).ToArray();
                if (pending.Length == 0) break;
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            while (fixedTime + fixedDeltaTime <= time)
            {
                fixedTime += fixedDeltaTime;
                inFixedUpdate = true;
                Broadcast("FixedUpdate");
                inFixedUpdate = false;
                Physics.Step();
                RunCoroutines(Wait.Fixed);
            }
            if (BeforeUpdate != null) BeforeUpdate();
            Broadcast("Update");
            RunInvokes();
            RunCoroutines(Wait.Frame);
            Broadcast("LateUpdate");
            // OnGUI runs only on frames where a key went down, and only once in those frames,
            // where Unity calls it every frame, once for each GUI event.
            if (Input.anyKeyDown) Broadcast("OnGUI");
            RunCoroutines(Wait.EndOfFrame);
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
            {
                if (d.Value > time) continue;
                destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                MethodInfo m = FindMessage(mb.GetType(), message, null);
                if (m != null) Invoke(mb, m, null);
            }
        }

        /// <summary>Sends a message to every live behaviour (OnApplicationQuit, OnApplicationPause ...).</summary>
        public static void SendToAll(string message, object value)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.awoken) continue;
                MethodInfo m = FindMessage(mb.GetType(), message, value);
                if (m != null) Invoke(mb, m, value == null ? null : new[] { value });
            }
        }

        /// <summary>Runs frames at the steady rate in real time until the condition holds or the seconds pass.</summary>
        public static bool RunUntil(Func<bool> done, float seconds)
        {
            Stopwatch w = Stopwatch.StartNew();
            while (w.Elapsed.TotalSeconds < seconds && !QuitRequested)
            {
                long frameStart = w.ElapsedMilliseconds;
                Step();
                if (done != null && done()) return true;
                long left = (long)(1000f / FrameRate) - (w.ElapsedMilliseconds - frameStart);
                if (left > 0) Thread.Sleep((int)left);
            }
            return done != null && done();
        }
    }
}
