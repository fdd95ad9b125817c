/*
 * Runs endless cycles of a random idle pause followed by a random-length burst of activity. During
 * a burst, one randomly chosen entry of items is shown every frameDuration seconds and all the
 * others are hidden. The coroutine only flips _active on and off, and Update does the switching.
 */
using System.Collections;
using UnityEngine;

public class ButtonsDecoration : MonoBehaviour
{
	public float idleDurationMin;
	public float idleDurationMax;
	public float activityDurationMin;
	public float activityDurationMax;
	public float frameDuration;
	public GameObject[] items;

	private bool _active;
	private float _currentDuration;

	private void Start()
	{
		StartCoroutine(Animation());
	}

	private IEnumerator Animation()
	{
		while (true)
		{
			_active = false;
			var idleDuration = Random.Range(idleDurationMin, idleDurationMax);
			yield return new WaitForSeconds(idleDuration);
			_active = true;
			// Starting the timer at frameDuration makes the first Update of a burst switch items
			// at once, because any positive deltaTime pushes it past the threshold.
			_currentDuration = this.frameDuration;

			var activityDuration = Random.Range(activityDurationMin, activityDurationMax);
			yield return new WaitForSeconds(activityDuration);
		} 
	}

	private void Update()
	{
		if (!_active)
			return;

		_currentDuration += Time.deltaTime;

		if (_currentDuration > frameDuration)
		{
			var itemIndex = Random.Range(0, items.Length);

			for (int i = 0; i < items.Length; i++)
			{
				// Exactly one item is left visible. The same index can be picked twice in a row,
				// and the last pick stays shown through the idle pause.
				items[i].SetActive(i == itemIndex);
			}

			_currentDuration = 0f;
		}
	}
}
