/*
 * Ties a room's alert light and character together. It hides the light until StartAlert, reads the
 * room id from the required RoomId component, and forwards character touches and vehicle moves,
 * tagging each touch with that room id.
 */
using System;
using strange.extensions.mediation.impl;
using UnityEngine;

[RequireComponent(typeof(RoomId))]
public class AlertView : View
{
	public AlertLight alertLight;
	public AlertCharacterController characterController;
	public event Action<string> onCharacterTouched = delegate(string a)
	{
	};

	public string roomId
	{
		get;
		private set;
	}

	protected override void Awake()
	{
		alertLight.gameObject.SetActive(false);
		roomId = GetComponent<RoomId>().id;
		// Subscribed before base.Awake, so the character's touches are already forwarded once the
		// view is set up.
		characterController.onTouched += OnCharacterControllerTouched;
		base.Awake();
	}

	public void StartAlert()
	{
		alertLight.gameObject.SetActive(true);
		characterController.StartRunningAround();
	}

	public void MoveToVehicleAndEnter(MissionVehicleId vehicleId, Action onFinished)
	{
		characterController.MoveToVehicle(vehicleId, onFinished);
	}

	public void OnCharacterControllerTouched()
	{
		this.onCharacterTouched(roomId);
	}
}
