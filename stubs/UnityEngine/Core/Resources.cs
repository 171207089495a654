// Stand-in for UnityEngine.Resources (Unity engine): assets are plain files under
// <Application.dataPath>/Resources, read by AssetLoader.cs (the file format is described there).
using System.Linq;

namespace UnityEngine
{
    public static partial class Resources
    {
        public static Object Load(string path)
        {
            return AssetLoader.Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return AssetLoader.Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return AssetLoader.Load(path, systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return AssetLoader.LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            return AssetLoader.LoadAll(path, systemTypeInstance).ToArray();
        }
    }
}
