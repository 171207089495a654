// Stand-in for UnityEngine.SystemInfo (Unity engine): a fixed mid-range Android device.
namespace UnityEngine
{
    public static partial class SystemInfo
    {
        // Shader model 5.0.
        public static int graphicsShaderLevel { get { return 50; } }
    }
}
