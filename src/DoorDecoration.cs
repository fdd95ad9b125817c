/*
 * Swaps a door between its open and closed objects on touch and plays the matching sound. Opening
 * a door closes every other door listed in closeOnOpen.
 */
using UnityEngine;

public class DoorDecoration : MonoBehaviour
{
	public GameObject open;
	public GameObject closed;
	public DoorDecoration[] closeOnOpen;

	public AudioId audioIdOpen = AudioId.ClosetDoorOpen;
	public AudioId audioIdClose = AudioId.ClosetDoorClose;

	private bool _isOpen;
	
	private void Awake()
	{
		// forced makes the initial closed state apply to both objects, even though _isOpen already
		// equals false.
		SetState(_isOpen, true);
	}

	public void OnTouch()
	{
		SetState(!_isOpen);
		// _isOpen has already been toggled at this point, so a door that is now closed plays the
		// close sound.
		Singleton.Get<AudioService>().PlayEffect(!_isOpen ? audioIdClose : audioIdOpen);
	}

	public void Close()
	{
		SetState(false);
	}

	private void SetState(bool isOpen, bool forced = false)
	{
		if (isOpen == _isOpen && !forced)
			return;
		
		_isOpen = isOpen;

		open.SetActive(_isOpen);
		closed.SetActive(!_isOpen);
		
		if (_isOpen)
		{
			foreach (var item in this.closeOnOpen)
			{
				// Skipping itself keeps the door that was just opened from closing again if it
				// appears in its own list.
				if(item != this)
					item.Close();
			}
		}
	}
}
