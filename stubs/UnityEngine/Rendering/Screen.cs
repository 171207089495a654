// Stand-in for UnityEngine.Screen (Unity engine): a fixed 1920x1080 landscape screen (the game's UI is laid out for 16:9 landscape).
namespace UnityEngine
{
    public static partial class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }
}
