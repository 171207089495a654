/*
 * Camera control: focus once on a point, or follow an object until stopped.
 */
using UnityEngine;

public interface ICameraTrackingService : IService
{
    void FocusOn(Vector3 target, CameraTrackingService.FocusDetails focusDetails = null);
    void Track(GameObject target, bool isCentered);
    void StopTracking();


}
