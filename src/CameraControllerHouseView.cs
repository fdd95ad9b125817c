/*
 * Moves the main camera between CameraNodes: to a given node, to the node connected in a swipe
 * direction, or to the alert node. A move tweens the camera's x, y and orthographic size to the
 * node's values and replaces a move still running. The camera starts on startNode.
 * Moves the player asks for (RequestToMoveToNode, MoveToDirection) are ignored while input is
 * locked, and they set the zoom state from the target node, raising onZoomIn or onZoomOut when it
 * differs from the node the camera is at. MoveToNode is the scripted move: it always runs and raises
 * nothing itself; UpdateState sets the state explicitly.
 */
using System;
using DG.Tweening;
using strange.extensions.mediation.impl;
using UnityEngine;

public class CameraControllerHouseView : View
{
	public enum State
	{
		None,
		ZoomedIn,
		ZoomedOut
	}

	private const float ALERT_MOVE_DURATION = 1f;

	public CameraNode startNode;
	public CameraNode alertNode;

	public event Action onZoomIn = delegate { };
	public event Action onZoomOut = delegate { };

	public bool inputLocked { get { return _inputLocked; } }

	private State _state = State.None;
	private bool _inputLocked;
	private CameraNode _currentNode;
	private Sequence _move;

	protected override void Start()
	{
		base.Start();

		// A scripted move made before Start keeps its node.
		if (_currentNode == null && startNode != null)
		{
			_currentNode = startNode;
			Camera camera = Camera.main;
			camera.transform.position = new Vector3(startNode.x, startNode.y, camera.transform.position.z);
			camera.orthographicSize = startNode.cameraSize;
			UpdateState(StateOf(startNode));
		}
	}

	protected override void OnDestroy()
	{
		_move.Kill();
		base.OnDestroy();
	}

	public void LockInput()
	{
		_inputLocked = true;
	}

	public void UnlockInput()
	{
		_inputLocked = false;
	}

	public void UpdateState(State newState)
	{
		if (newState == _state)
		{
			return;
		}

		_state = newState;

		if (_state == State.ZoomedIn)
		{
			onZoomIn();
		}
		else if (_state == State.ZoomedOut)
		{
			onZoomOut();
		}
	}

	public void MoveToAlertNode()
	{
		MoveToNode(alertNode, ALERT_MOVE_DURATION, () => {});
	}

	/// <summary>
	/// A swipe: follows the current node's connection in that direction, if it has one.
	/// </summary>
	public void MoveToDirection(CameraNode.Connection.Direction direction, float duration)
	{
		if (_inputLocked || _currentNode == null)
		{
			return;
		}

		CameraNode.Connection connection = _currentNode.connections.Find(obj => obj.direction == direction && obj.node != null);

		if (connection != null)
		{
			RequestToMoveToNode(connection.node, duration, () => {});
		}
	}

	public void RequestToMoveToNode(CameraNode node, float duration, Action onFinished)
	{
		if (_inputLocked)
		{
			return;
		}

		// A scripted move may have changed the node without the state.
		if (_currentNode != null)
		{
			_state = StateOf(_currentNode);
		}
		UpdateState(StateOf(node));
		MoveToNode(node, duration, onFinished);
	}

	public void MoveToNode(CameraNode node, float duration, Action onFinished)
	{
		Debug.LogFormat("[CameraControllerHouseView::MoveToNode] Moving camera to node={0}", node.name);

		_move.Kill();
		_currentNode = node;

		Camera camera = Camera.main;
		_move = DOTween.Sequence();
		_move.Append(camera.transform.DOMoveX(node.x, duration).SetEase(Ease.InOutSine));
		_move.Join(camera.transform.DOMoveY(node.y, duration).SetEase(Ease.InOutSine));
		_move.Join(camera.DOOrthoSize(node.cameraSize, duration).SetEase(Ease.InOutSine));
		_move.AppendCallback(() => {
			_move = null;
			onFinished();
		});
	}

	private static State StateOf(CameraNode node)
	{
		return node.zoomedOut ? State.ZoomedOut : State.ZoomedIn;
	}
}
