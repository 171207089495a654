// Stand-in for UnityEngine.Gizmos (Unity engine): editor drawing; keeps the colour and draws nothing.
namespace UnityEngine
{
    public static partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawRay(Ray r)
        {
        }
    }
}
