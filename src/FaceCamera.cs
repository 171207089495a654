/*
 * Each frame turns the object so its forward matches the input camera's forward, keeping it flat
 * to the screen.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
    Camera _camera;

    private void Start()
    {
        _camera = ServiceLocator.Instance.GetService<IInputReceiver>().GetCamera();
		LookAtCamera();
	}

    private void Update()
    {
        LookAtCamera();
    }

    private void LookAtCamera()
	{
        Vector3 lookAtPosition = transform.position + _camera.transform.forward;

        transform.LookAt(lookAtPosition);
    }
}
