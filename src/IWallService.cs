/*
 * Shows or hides every wall, and builds walls, optionally from temporary pairs of position and
 * floor; that argument defaults to null.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public interface IWallService : IService
{
    void ShowAllWalls();
    void HideAllWalls();
    void CreateWalls( IEnumerable<Tuple<Vector3, Floor>> tempFlooring = null );
}
