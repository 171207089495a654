/*
 * Drag input: hold callbacks plus movement, a minimum drag distance and allowed axes.
 */
using UnityEngine;

public interface IDraggable : IHoldPointerDown
{
    void OnHoldMoving(Vector2 mousePos);
    float GetMinDragDistance();
    DragDirections GetDragDirections();
}

public struct DragDirections
{
    public bool x;
    public bool y;
    public bool z;
}
