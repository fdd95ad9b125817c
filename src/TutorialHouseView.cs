/*
 * Provides the tutorial version of the house view. It relays touches from every alert view as one
 * event and links two room camera nodes to each other. It also plays the intro camera pan as a
 * coroutine and places a single hint marker over the first alert character whose room is not
 * excluded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialHouseView : HouseView
{
    public CameraNode introPanStartNode;
    public CameraNode introPanFinishNode;
    public CameraNode firstRoomNode;
    public CameraNode secondRoomNode;
    public HiddenObjectLocationContainer[] hiddenObjectContainers;
    public AlertView[] alertViews;
    public GameObject alertHintContainer;

    private const float INTRO_CAMERA_PAN_DURATION = 7f;
    private const float INTRO_CAMERA_ZOOM_DURATION = 3f;

    private readonly Vector2 ALERT_HINT_OFFSET = new Vector2(0, 0);

    /// <summary>
    /// Starts with an empty handler, so Invoke works even with no subscribers.
    /// </summary>
    public event Action<string> onAlertCharacterTouched = delegate { };

    protected override string sceneToUnload => "Tutorial_House";

    protected override void Awake()
    {
        base.Awake();

        // Subscribed in Awake and removed in OnDestroy, so the relay lasts for the view's
        // lifetime.
        foreach (var alertView in alertViews)
            alertView.onCharacterTouched += OnAlertCharacterTouched;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        foreach (var alertView in alertViews)
            alertView.onCharacterTouched -= OnAlertCharacterTouched;
    }

    public void OpenHiddenObjectContainers()
    {
        // Calls each container's touch handler directly, as if the player had tapped it.
        foreach(var container in hiddenObjectContainers)
            container.OnTouch();
    }

    private void OnAlertCharacterTouched(string roomId)
    {
        onAlertCharacterTouched.Invoke(roomId);
    }

    public void SetUpCameraNodeConnections()
    {
        // Existing connections are replaced, so the first room links only up to the second and the
        // second only down to the first.
        firstRoomNode.connections.Clear();
        firstRoomNode.connections.Add(new CameraNode.Connection
        {
            direction = CameraNode.Connection.Direction.Up,
            node = secondRoomNode
        });

        secondRoomNode.connections.Clear();
        secondRoomNode.connections.Add(new CameraNode.Connection
        {
            direction = CameraNode.Connection.Direction.Down,
            node = firstRoomNode
        });
    }

    public void RunIntroCameraPan(Action onFinished)
    {
        StartCoroutine(IntroCameraPan(onFinished));
    }
        
    private IEnumerator IntroCameraPan(Action onFinished)
    {
        cameraController.LockInput();

        yield return null;

        cameraController.MoveToNode(introPanFinishNode, INTRO_CAMERA_PAN_DURATION, () => {});
        // Each wait matches its move duration, so onFinished runs about 10 s plus one frame after
        // the start (7 s pan, then 3 s zoom).
        yield return new WaitForSeconds(INTRO_CAMERA_PAN_DURATION);

        cameraController.MoveToNode(firstRoomNode, INTRO_CAMERA_ZOOM_DURATION, () => {});
        yield return new WaitForSeconds(INTRO_CAMERA_ZOOM_DURATION);

        onFinished();
    }

    public void ShowAlertHint(List<string> excludedIds)
    {
        foreach (var alertView in alertViews)
        {
            if (!excludedIds.Contains(alertView.roomId))
            {
                // Only x and y are taken from the alert view; the hint keeps its own z.
                var position = alertHintContainer.transform.position;
                var alertViewPosition = alertView.transform.position;
                position.x = alertViewPosition.x + ALERT_HINT_OFFSET.x;
                position.y = alertViewPosition.y + ALERT_HINT_OFFSET.y;
                alertHintContainer.transform.position = position;
                alertHintContainer.SetActive(true);
                // Stops at the first match. If every room is excluded, the hint is neither moved
                // nor shown.
                break;
            }
        }
    }

    public void HideAlertHint()
    {
        alertHintContainer.SetActive(false);
    }
}
