// Stand-in for UnityEngine.AI.NavMesh / NavMeshBuilder and the build types (Unity engine): there is no navigation
// mesh (agents walk straight, see NavMeshAgent), so adding, removing and building navigation data succeed and
// produce nothing. An asynchronous build completes on the next frame.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public sealed partial class NavMeshData : Object
    {
    }

    public partial struct NavMeshDataInstance
    {
        public void Remove()
        {
        }
    }

    public partial struct NavMeshBuildSettings
    {
        public int agentTypeID { get; set; }
    }

    public enum NavMeshBuildSourceShape
    {
        Mesh = 0,
        Terrain = 1,
        Box = 2,
        Sphere = 3,
        Capsule = 4,
        ModifierBox = 5
    }

    // One piece of geometry handed to the builder (for the game's NavMeshSourceTag to fill).
    public partial struct NavMeshBuildSource
    {
        public NavMeshBuildSourceShape shape { get; set; }
        public Object sourceObject { get; set; }
        public Vector3 size { get; set; }
        public int area { get; set; }
    }

    public static partial class NavMesh
    {
        public static NavMeshDataInstance AddNavMeshData(NavMeshData navMeshData)
        {
            if (navMeshData == null) throw new ArgumentNullException("navMeshData");
            return new NavMeshDataInstance();
        }

        public static NavMeshBuildSettings GetSettingsByID(int agentTypeID)
        {
            return new NavMeshBuildSettings { agentTypeID = agentTypeID };
        }
    }

    public static partial class NavMeshBuilder
    {
        public static bool UpdateNavMeshData(NavMeshData data, NavMeshBuildSettings buildSettings, List<NavMeshBuildSource> sources, Bounds localBounds)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (sources == null) throw new ArgumentNullException("sources");
            return true;
        }

        public static AsyncOperation UpdateNavMeshDataAsync(NavMeshData data, NavMeshBuildSettings buildSettings, List<NavMeshBuildSource> sources, Bounds localBounds)
        {
            UpdateNavMeshData(data, buildSettings, sources, localBounds);
            return new AsyncOperation();
        }
    }
}
