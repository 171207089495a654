/*
 * Two-pointer pinch input: begin, move with both positions, and end.
 */
using UnityEngine;

public interface IPinchable : IInputModule
{
    void OnPinchBegin(Vector2 mousePos1, Vector2 mousePos2);
    void OnPinchMove(Vector2 mousePos1, Vector2 mousePos2);
    void OnPinchEnd();
}
