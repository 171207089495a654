// Stand-in for UnityEngine.GameObject (Unity engine): component list (Transform first), active flags,
// layer/tag, AddComponent (RequireComponent, DisallowMultipleComponent), GetComponent* (interfaces allowed), Find.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _destroying;
        // Scene the object lives in; null for an inert prefab template (no messages, not found).
        internal SceneData _scene;
        int _layer;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Init(name, World.SceneForNewObject(), rect);
            if (components == null) return;
            foreach (var t in components)
            {
                if (t == typeof(Transform) || t == typeof(RectTransform)) continue;
                AddComponent(t);
            }
        }

        // Creates an object without messages; scene null makes it an inert template.
        internal GameObject(string name, SceneData scene, bool rect)
        {
            Init(name, scene, rect);
        }

        void Init(string name, SceneData scene, bool rect)
        {
            this.name = name;
            _transform = rect ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            _scene = scene;
            scene?.Roots.Add(this);
        }

        public Transform transform { get { return _transform; } }

        public GameObject gameObject { get { return this; } }

        public int layer
        {
            get { return _layer; }
            // Any integer is stored here; Unity accepts only layers 0 to 31 and logs an error for
            // other values.
            set { _layer = value; }
        }

        public string tag
        {
            get { return _tag; }
            // Any string is accepted and null becomes "Untagged"; Unity rejects a tag that is not
            // defined in the project's tag list.
            set { _tag = value ?? "Untagged"; }
        }

        /// <summary>
        /// This is a plain string comparison; Unity reports an error when the tag compared against
        /// is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return _tag == tag; }

        public Scene scene { get { return new Scene(_scene); } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = _transform; t != null; t = t._parent)
                {
                    var go = t._gameObject;
                    if (!go._activeSelf || go._destroying) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // A destroyed object is silently left unchanged in this stub, whereas in Unity using a
            // destroyed GameObject throws a MissingReferenceException.
            if (_activeSelf == value || _destroyed) return;
            _activeSelf = value;
            World.RefreshTree(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType)
                || componentType.IsAbstract || componentType.IsInterface)
            {
                Debug.LogError("AddComponent: " + componentType + " is not a concrete Component type.");
                return null;
            }
            if (componentType == typeof(Transform)) return null;
            if (componentType == typeof(RectTransform))
            {
                return World.EnsureRectTransform(this);
            }
            if (componentType.GetCustomAttribute<DisallowMultipleComponent>(true) != null && GetComponent(componentType) != null)
            {
                Debug.LogWarning("The component " + componentType.Name + " can't be added to '" + name
                    + "' because it already contains the same component.");
                return null;
            }
            World.BeginBatch();
            try
            {
                foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    {
                        if (rt == null || rt == componentType || rt.IsAbstract || rt.IsInterface) continue;
                        if (rt == typeof(RectTransform)) World.EnsureRectTransform(this);
                        else if (GetComponent(rt) == null) AddComponent(rt);
                    }
                }
                Component c;
                try
                {
                    c = (Component)Activator.CreateInstance(componentType, true);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                    return null;
                }
                c._gameObject = this;
                _components.Add(c);
                World.OnComponentAdded(c);
                return c;
            }
            finally
            {
                World.EndBatch();
            }
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            CollectOwn(typeof(T), list);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            CollectOwn(type, list);
            return list.ToArray();
        }

        void CollectOwn<T>(Type type, List<T> into)
        {
            foreach (var c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed) into.Add((T)(object)c);
            }
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            CollectInChildren(type, includeInactive, list, true);
            return list.Count > 0 ? list[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(type: typeof(T), includeInactive: includeInactive, into: list, firstOnly: false);
            return list.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            CollectInChildren(type, includeInactive, list, false);
            return list.ToArray();
        }

        bool CollectInChildren<T>(Type type, bool includeInactive, List<T> into, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return false;
            foreach (var c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    into.Add((T)(object)c);
                    if (firstOnly) return true;
                }
            }
            foreach (var child in _transform._children)
            {
                if (child._gameObject.CollectInChildren(type, includeInactive, into, firstOnly) && firstOnly) return true;
            }
            return false;
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            var all = GetComponentsInParent(type, false);
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInParent(typeof(T), includeInactive, list);
            return list.ToArray();
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            CollectInParent(type, includeInactive, list);
            return list.ToArray();
        }

        void CollectInParent<T>(Type type, bool includeInactive, List<T> into)
        {
            for (var t = _transform; t != null; t = t._parent)
            {
                var go = t._gameObject;
                if (includeInactive || go.activeInHierarchy) go.CollectOwn(type, into);
            }
        }

        // ---- Find ----

        // A name finds the first active object so named; a path "A/B" walks active children,
        // and a leading "/" makes the first part a root object.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var root in World.LiveRoots())
            {
                var found = FindFrom(root, parts, rootOnly);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindFrom(GameObject go, string[] parts, bool rootOnly)
        {
            if (!go._activeSelf || go._destroyed) return null;
            if (go.name == parts[0])
            {
                var hit = Walk(go, parts, 1);
                if (hit != null) return hit;
            }
            if (rootOnly) return null;
            foreach (var child in go._transform._children.ToArray())
            {
                var found = FindFrom(child._gameObject, parts, false);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject Walk(GameObject go, string[] parts, int index)
        {
            if (index == parts.Length) return go;
            foreach (var child in go._transform._children)
            {
                var c = child._gameObject;
                if (c._activeSelf && !c._destroyed && c.name == parts[index])
                {
                    var hit = Walk(c, parts, index + 1);
                    if (hit != null) return hit;
                }
            }
            return null;
        }
    }
}
