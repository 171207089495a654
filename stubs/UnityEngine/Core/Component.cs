// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine): the owning GameObject,
// GetComponent* forwarders, name/tag, and the enabled flag that drives OnEnable/OnDisable.
namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject _gameObject;
        // Set while the component waits in a creation batch for its placeholders and Awake.
        internal bool _pending;
        // How deep in a chain of placeholder objects this component sits (see Placeholders.cs).
        internal int _fillDepth;

        public GameObject gameObject { get { return _gameObject; } }

        public Transform transform { get { return _gameObject._transform; } }

        internal override string GetName() { return _gameObject != null ? _gameObject.name : base.GetName(); }

        internal override void SetName(string value)
        {
            if (_gameObject != null) _gameObject.name = value;
            else base.SetName(value);
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public bool CompareTag(string tag) { return _gameObject.CompareTag(tag); }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }

        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }

        public Component[] GetComponents(Type type) { return _gameObject.GetComponents(type); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentInChildren<T>(includeInactive); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return _gameObject.GetComponentInChildren(type, includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return _gameObject.GetComponentsInChildren(type, includeInactive); }

        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }

        public Component GetComponentInParent(Type type) { return _gameObject.GetComponentInParent(type); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return _gameObject.GetComponentsInParent<T>(includeInactive); }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) { return _gameObject.GetComponentsInParent(type, includeInactive); }
    }

    public partial class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                // Only a MonoBehaviour is passed to World.Refresh; for any other Behaviour this
                // stub only stores the flag, while in Unity disabling a built-in Behaviour such as
                // a Camera also stops what it does.
                if (this is MonoBehaviour mb) World.Refresh(mb);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy; }
        }
    }
}
