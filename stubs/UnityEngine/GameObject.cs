// Stand-in for UnityEngine.GameObject: hierarchy, names, tags, layers, activation with the lifecycle calls that
// Unity makes on it, component lookup, SendMessage/BroadcastMessage and Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform _transform;
        [NonSerialized] internal bool _activeSelf = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal bool persistent;
        /// <summary>
        /// Any int is stored here; Unity only accepts layers 0 to 31 and logs an error for others.
        /// </summary>
        [NonSerialized] public int layer;
        [NonSerialized] private string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _transform = new Transform();
            _transform.Attach(this);
            this.components.Add(_transform);
            Engine.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        // an object built by the view loader or the clone step: not in the scene until Engine places it
        internal GameObject(string name, bool asset, bool rect)
        {
            this.name = name;
            isAsset = asset;
            _transform = rect ? new RectTransform() : new Transform();
            _transform.Attach(this);
            components.Add(_transform);
            if (!asset) Engine.Register(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the tag
        /// manager.
        /// </summary>
        public string tag { get { return _tag; } set { _tag = value; } }
        public bool CompareTag(string t) { return _tag == t; }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !_activeSelf) return false;
                Transform p = _transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            bool nowActive = activeInHierarchy;
            if (wasActive != nowActive) Engine.HierarchyActivationChanged(this, nowActive);
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return _transform;
            if (type == typeof(RectTransform))
            {
                if (_transform is RectTransform) return _transform;
                RectTransform rt = new RectTransform();
                rt.CopyFrom(_transform);
                rt.Attach(this);
                components[components.IndexOf(_transform)] = rt;
                _transform = rt;
                return rt;
            }
            // Only the first two required types are added here; Unity's RequireComponent can also
            // name a third, which it adds as well.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in new[] { req.m_Type0, req.m_Type1 })
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            // Nothing here checks DisallowMultipleComponent, so a second copy is always added;
            // Unity refuses it.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type type)
        {
            return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T[] GetComponents<T>()
        {
            return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c);
        }

        public Component GetComponentInChildren(Type type)
        {
            Component[] all = GetComponentsInChildren(type, false);
            return all.Length > 0 ? all[0] : null;
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.isAsset) return;
            if (!includeInactive && go.isAsset && !go._activeSelf) return;
            foreach (Component c in go.components)
                if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            foreach (Transform child in go._transform.children)
                Collect(child.gameObject, type, includeInactive, found);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
        }

        /// <summary>
        /// Inactive parents are searched too in this stub; Unity's GetComponentInParent without
        /// includeInactive skips inactive objects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (GameObject go in Subtree(this)) any |= Deliver(go, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver! (" + name + ")");
        }

        internal static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root._transform.children.ToArray())
                foreach (GameObject go in Subtree(child.gameObject)) yield return go;
        }

        private static bool Deliver(GameObject go, string methodName, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                MethodInfo m = Engine.FindMessage(mb.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                Engine.Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            return any;
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject root in Engine.Roots())
            {
                if (!root.activeInHierarchy) continue;
                if (parts.Length == 1 && root.name == name) return root;
                if (root.name == parts[0] && parts.Length > 1)
                {
                    Transform t = root._transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            if (parts.Length == 1 && !name.StartsWith("/"))
                foreach (GameObject go in Engine.AllSceneObjects())
                    if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.AllSceneObjects())
                if (go.activeInHierarchy && go._tag == tag) return go;
            return null;
        }

        /// <summary>
        /// Empty in this stub, so nothing is posed; Unity samples the clip at the given time onto
        /// this object.
        /// </summary>
        public void SampleAnimation(AnimationClip clip, float time) { }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }
}
