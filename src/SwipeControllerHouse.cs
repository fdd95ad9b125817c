/*
 * Turns Lean Touch swipes into one-step camera moves between connected nodes, then ignores further
 * swipes for 0.2 seconds. It listens to the global swipe event only while enabled.
 */
using System.Collections;
using UnityEngine;
using Lean.Touch;

public class SwipeControllerHouse : MonoBehaviour
{
    public CameraControllerHouseView cameraController;
    private bool _blockInput;

    public float cameraPanDuration = 1f;

    protected virtual void OnEnable()
    {
        LeanTouch.OnFingerSwipe += OnFingerSwipe;
    }

    protected virtual void OnDisable()
    {
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }

    public void OnFingerSwipe(LeanFinger finger)
    {
        if (_blockInput)
        {
            return;
        }

        Vector2 swipeDelta = finger.SwipeScreenDelta;

        // The larger axis picks the direction, and the camera moves opposite to the finger. A
        // delta of (-100, 30) has x below -30, so the camera moves Right. Equal diagonals match no
        // branch.
        if (swipeDelta.x < -Mathf.Abs(swipeDelta.y))
        {
            cameraController.MoveToDirection(CameraNode.Connection.Direction.Right, cameraPanDuration);
        }
        else if (swipeDelta.x > Mathf.Abs(swipeDelta.y))
        {
            cameraController.MoveToDirection(CameraNode.Connection.Direction.Left, cameraPanDuration);
        }
        else if (swipeDelta.y < -Mathf.Abs(swipeDelta.x))
        {
            cameraController.MoveToDirection(CameraNode.Connection.Direction.Up, cameraPanDuration);
        }
        else if (swipeDelta.y > Mathf.Abs(swipeDelta.x))
        {
            cameraController.MoveToDirection(CameraNode.Connection.Direction.Down, cameraPanDuration);
        }

        // The block starts even when no direction matched.
        StartCoroutine(BlockInput(0.2f));
    }

    IEnumerator BlockInput(float duration)
    {
        _blockInput = true;
        yield return new WaitForSeconds(duration);
        _blockInput = false;
    }

    void OnDestroy()
    {
        // Stops a pending unblock coroutine along with the object.
        StopAllCoroutines();
    }
}
