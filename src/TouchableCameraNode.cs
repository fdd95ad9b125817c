/*
 * When touched, asks the camera to move to this node over one second, with no completion action.
 */
using UnityEngine;

public class TouchableCameraNode : MonoBehaviour
{
    public CameraControllerHouseView cameraController;
    public CameraNode cameraNode;

    public void OnTouched()
    {
        cameraController.RequestToMoveToNode(cameraNode, 1f, () => {});
    }
}
