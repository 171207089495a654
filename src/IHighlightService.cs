/*
 * Highlight contract keyed by integer layer: show positions or collisions, hide a layer, or hide
 * all non-tutorial highlights.
 */
using UnityEngine;

public interface IHighlightService : IService
{
    void HideHighlight(int highlightLayer);
    void HideNontutorialHighlight();
    void HighlightCollisions(Vector3 worldPos, CollisionMatrix collisionMatrix, bool[] collisions, int highlightLayer);
    void HiglightPositions(Vector3[] worldPoses, Color color, int highlightLayer);
}
