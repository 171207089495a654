// Stand-in for NavMeshSourceTag from Unity's NavMeshComponents samples: tags objects whose box goes
// into a runtime navmesh build; Collect gathers every enabled tag.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NavMeshSourceTag : MonoBehaviour
{
    static readonly List<NavMeshSourceTag> _tags = new List<NavMeshSourceTag>();

    void OnEnable()
    {
        _tags.Add(this);
    }

    void OnDisable()
    {
        _tags.Remove(this);
    }

    public static void Collect(ref List<NavMeshBuildSource> sources)
    {
        sources.Clear();
        foreach (var tag in _tags)
        {
            var box = tag.GetComponent<BoxCollider>();
            sources.Add(new NavMeshBuildSource {
                shape = NavMeshBuildSourceShape.Box,
                sourceObject = tag,
                size = box != null ? Vector3.Scale(box.size, tag.transform.lossyScale) : tag.transform.lossyScale
            });
        }
    }
}
