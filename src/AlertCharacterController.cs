/*
 * Drives one house character through None, Running and MovingToVehicle. StartRunningAround loops a
 * panic run through runningPositions and enables the touch trigger. A touch while running raises
 * onTouched, and MoveToVehicle stops the run and hands the character to the controller registered
 * for the chosen vehicle.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AlertCharacterController : MonoBehaviour
{
	[Serializable]
	public class VehicleCharacterControllerData
	{
		public MissionVehicleId vehicle;
		public AlertVehicleCharacterController controller;
	}

	private enum State
	{
		None,
		Running,
		MovingToVehicle
	}

	private const float RUNNING_SPEED = 10f;
	public GameObject characterContainer;
	public CharacterSpineController spineCharacterController;
	public IdleCharacterController idleCharacterController;
	public PrankGuyCharacterCollider prankCharacterCollider;
	public List<VehicleCharacterControllerData> vehicleController;
	public GameObject[] runningPositions;
	public GameObject touchTrigger;
	private State _state;
	private int _currentRunningPositionIndex;
	private Tweener _currentTween;
	public event Action onTouched = delegate
	{
	};

	private void Awake()
	{
		touchTrigger.SetActive(false);
	}

	public void MoveToVehicle(MissionVehicleId vehicleId, Action onFinished)
	{
		List<VehicleCharacterControllerData> list = vehicleController.FindAll((VehicleCharacterControllerData obj) => obj.vehicle == vehicleId);
		// Exactly one entry per vehicle is required. With none or duplicates the error is logged
		// and onFinished runs at once, so the caller still gets its callback while the character
		// keeps running.
		if (list.Count != 1)
		{
			Debug.LogErrorFormat("[AlertCharacterController::MoveToVehicle] Could not find controller for id={0}", vehicleId);
			onFinished();
		}
		else
		{
			if (_currentTween != null)
			{
				// A killed tween skips its OnComplete, so ContinueRunning is never reached and the
				// run loop stops here.
				_currentTween.Kill();
			}
			_state = State.MovingToVehicle;
			list[0].controller.MoveToVehicle(onFinished);
			touchTrigger.SetActive(false);
		}
	}

	public void StartRunningAround()
	{
		// Only the first call starts the run; later calls, or calls after boarding began, do
		// nothing.
		if (_state == State.None)
		{
			idleCharacterController.StopIdleAnimation();
			prankCharacterCollider.gameObject.SetActive(false);
			touchTrigger.SetActive(true);
			RunTo(runningPositions[0].transform.position);
			_state = State.Running;
		}
	}

	private void RunTo(Vector3 endPosition)
	{
		// Duration comes from the horizontal distance at RUNNING_SPEED, and the panic animation
		// faces the direction of travel.
		float duration = AnimationUtils.GetDuration(characterContainer.transform.position.x, endPosition.x, RUNNING_SPEED, 0.2f);
		_currentTween = characterContainer.transform.DOMove(endPosition, duration).SetEase(Ease.Linear).OnComplete(delegate
		{
			_currentTween = null;
			ContinueRunning();
		});
		spineCharacterController.SetState(CharacterSpineController.State.Panic, AnimationUtils.GetDirection(characterContainer.transform.position.x, endPosition.x));
	}

	private void ContinueRunning()
	{
		_currentRunningPositionIndex++;
		// Wraps to the first point after the last one: with three points the route is 0, 1, 2, 0,
		// 1 and so on until the tween is killed.
		_currentRunningPositionIndex = ((_currentRunningPositionIndex < runningPositions.Length) ? _currentRunningPositionIndex : 0);
		RunTo(runningPositions[_currentRunningPositionIndex].transform.position);
	}

	public void OnTouched()
	{
		if (AcceptTouchInput())
		{
			this.onTouched();
		}
	}

	private bool AcceptTouchInput()
	{
		return _state == State.Running;
	}
}
