// Stand-in for UnityEngine.SceneManagement.Scene and LoadSceneMode (Unity engine): a handle on a loaded
// scene (name, isLoaded, root objects).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public partial struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        public string name { get { return _data != null ? _data.Name : null; } }

        public int handle { get { return _data != null ? _data.Handle : 0; } }

        public bool isLoaded { get { return _data != null && _data.Loaded; } }

        public int rootCount { get { return _data != null ? _data.Roots.Count : 0; } }

        public bool IsValid() { return _data != null && _data.Loaded; }

        public GameObject[] GetRootGameObjects()
        {
            return _data != null ? _data.Roots.ToArray() : new GameObject[0];
        }

        public bool Equals(Scene other) { return _data == other._data; }

        public override bool Equals(object other) { return other is Scene s && Equals(s); }

        public override int GetHashCode() { return handle; }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs._data == rhs._data; }

        public static bool operator !=(Scene lhs, Scene rhs) { return lhs._data != rhs._data; }
    }
}
