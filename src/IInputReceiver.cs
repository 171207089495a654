/*
 * Input routing contract: toggle physical input, get or swap camera, switch module sets, restore
 * defaults, drag plane.
 */
using UnityEngine;

public interface IInputReceiver : IService
{
    bool DisablePhysicalInput
    {
        get;
        set;
    }
    Camera GetCamera();
    void SwitchInputCamera(Camera newCamera);
    void SwitchModules(InputReceiverSettings newInputReceiverSettings);
    void RestoreDefaults();
    Plane GetDragPlane();
}
