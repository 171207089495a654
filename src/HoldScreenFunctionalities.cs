/*
 * Hold input callbacks; the stationary variant adds notifications for stillness and resumed
 * movement.
 */
using UnityEngine;

public interface IHoldPointerDown : IInputModule
{
    bool OnHoldStarted(Vector2 mousePos);
    bool OnHoldEnded();
}

public interface IHoldPointerStationary :IHoldPointerDown
{
    void OnHoldStationary();
    void OnStationaryToMoving();
}
