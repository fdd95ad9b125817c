/*
 * Runs one room's alert. An unlocked room in Idle reacts to the house entering Alert by starting
 * its view's alert and adding one to house.amountCharactersBusy. A touch during panic sends its
 * character to the mission's vehicle, and boarding subtracts one again. Locked rooms, and rooms
 * already past Idle, ignore later house updates.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class AlertMediator : EventMediator
{
	private enum State
	{
		Idle,
		Panic,
		MovingToVehicle,
		EnteringTruck,
		InVehicle,
		Locked
	}

	private State _state;
	[Inject]
	public AlertView view
	{
		get;
		set;
	}

	[Inject]
	public House house
	{
		get;
		set;
	}

	[Inject]
	public Configuration configuration
	{
		get;
		set;
	}

	[Inject]
	public Mission mission
	{
		get;
		set;
	}

	public override void OnRegister()
	{
		dispatcher.AddListener(EventId.HOUSE_STATE_UPDATED, OnHouseStateUpdate);
		view.onCharacterTouched += OnCharacterTouched;
		if (!configuration.hiddenObject.rooms[view.roomId].unlocked)
		{
			_state = State.Locked;
		}
		base.OnRegister();
	}

	private void OnDestroy()
	{
		dispatcher.RemoveListener(EventId.HOUSE_STATE_UPDATED, OnHouseStateUpdate);
		view.onCharacterTouched -= OnCharacterTouched;
	}

	private void OnHouseStateUpdate(IEvent payload)
	{
		if (_state == State.Idle && house.state == House.State.Alert)
		{
			_state = State.Panic;
			view.StartAlert();
			house.amountCharactersBusy++;
		}
	}

	private void OnCharacterTouched(string roomId)
	{
		if (_state == State.Panic)
		{
			_state = State.MovingToVehicle;
			view.MoveToVehicleAndEnter(mission.selectedScene.vehicle, OnTruckBoarded);
		}
	}

	private void OnTruckBoarded()
	{
		// Guarded so a repeated boarding callback cannot subtract twice.
		if (_state == State.MovingToVehicle)
		{
			_state = State.InVehicle;
			UpdateBusyState();
		}
	}

	private void UpdateBusyState()
	{
		house.amountCharactersBusy--;
		// The last room to board changes the house state. With three panicking rooms the count
		// goes 3, 2, 1, 0, and only the step to 0 sets ReadyForMissionLaunch and broadcasts it.
		if (house.amountCharactersBusy == 0)
		{
			house.state = House.State.ReadyForMissionLaunch;
			dispatcher.Dispatch(EventId.HOUSE_STATE_UPDATED);
		}
	}
}
