// Stand-in for UnityEngine.KeyCode (Unity engine): the keys the game reads (values as Unity's).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }
}
