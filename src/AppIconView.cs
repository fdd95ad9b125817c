/*
 * Raises onTouch with this icon's id whenever OnTouch is called.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class AppIconView : MonoBehaviour
{
	public event Action<AppId> onTouch = delegate {};
	
	public AppId id;
	
	public void OnTouch()
	{
		onTouch(id);
	}
	
}
