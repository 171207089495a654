/*
 * Builds the gym's runtime NavMesh from the sources NavMeshSourceTag collects, inside a box
 * centred on this object. OnEnable creates and registers fresh data and builds it at once. Start
 * then rebuilds it asynchronously in an endless loop, starting each pass only after the previous
 * one finishes. OnDisable removes the data. The negative execution order lets its Awake, which
 * registers the service, run before scripts with a higher order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[DefaultExecutionOrder(-102)]
public class GymNavMeshBuilder : MonoBehaviour, IGymNavMeshBuilder
{
    NavMeshData _navMesh;
    AsyncOperation _operation;
    NavMeshDataInstance _dataInstance;
    /// <summary>
    /// Replaced by GymMaxSize in Start; the synchronous build in OnEnable runs before Start and
    /// therefore uses this default.
    /// </summary>
    Vector3 _gymSizeContraints = new Vector3(1000.0f, 4.0f, 1000.0f);
    List<NavMeshBuildSource> _buildSources = new List<NavMeshBuildSource>();

    public void UpdateNavMesh(bool asyncUpdate = false)
    {
        NavMeshSourceTag.Collect(ref _buildSources);
        NavMeshBuildSettings buildSettings = NavMesh.GetSettingsByID(ServiceLocator.Instance.GetService<ISettingsService>().Load<GymSettings>().AgentTypeId);
        Bounds bounds = QuantizedBounds();

        if (asyncUpdate)
            _operation = NavMeshBuilder.UpdateNavMeshDataAsync(_navMesh, buildSettings, _buildSources, bounds);
        else
            NavMeshBuilder.UpdateNavMeshData(_navMesh, buildSettings, _buildSources, bounds);
    }

    void Awake() => ServiceLocator.Instance.RegisterService(this, ServiceInitializationOrder.BeforePlayerLevelInit);

    IEnumerator Start()
    {
        _gymSizeContraints = ServiceLocator.Instance.GetService<ISettingsService>().Load<GymSettings>().GymMaxSize;
        while (true)
        {
            UpdateNavMesh(true);
            // Yielding the AsyncOperation waits for the rebuild to finish before the next one
            // begins.
            yield return _operation;
        }
    }

    void OnEnable()
    {
        _navMesh = new NavMeshData();
        _dataInstance = NavMesh.AddNavMeshData(_navMesh);
        UpdateNavMesh();
    }

    void OnDisable() => _dataInstance.Remove();

    /// <summary>
    /// Casting to int truncates toward zero, so the centre snaps to whole units: a position of
    /// (2.7, 0, -1.5) gives (2, 0, -1).
    /// </summary>
    Bounds QuantizedBounds()
    {
        Vector3 position = transform.position;
        return new Bounds(new Vector3((int)position.x, (int)position.y, (int)position.z), _gymSizeContraints);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;

        var bounds = QuantizedBounds();
        Gizmos.DrawWireCube(bounds.center, bounds.size);
    }
}
