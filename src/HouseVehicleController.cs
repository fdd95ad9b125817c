/*
 * Base for house vehicles with empty hooks; StartVehicle calls back at once, so a vehicle with no
 * departure still lets the caller go on.
 */
using System;
using UnityEngine;

public class HouseVehicleController : MonoBehaviour
{
	public virtual void PreventIdle()
	{
	}

	public virtual void CharacterEnters()
	{
	}

	public virtual void DriverEnters()
	{
	}

	public virtual void StartVehicle(Action onStarted)
	{
		onStarted();
	}

	public virtual void SetSkin(CharacterSkinData skinData)
	{
	}
}
