/*
 * Instantiates each configured prefab as a child of this object, one per frame, starting a frame
 * after Start so creation cost is spread out.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class PrefabIniter : MonoBehaviour {
    [SerializeField] private GameObject[] Prefabs;

    private void Start() {
        Timing.RunCoroutine(InstantiateWidgetsOnePerFrame());
    }

    private IEnumerator<float> InstantiateWidgetsOnePerFrame() {
        yield return Timing.WaitForOneFrame;
        foreach (var t in Prefabs) {
            Instantiate(t, transform);
            yield return Timing.WaitForOneFrame;
        }
    }
}
