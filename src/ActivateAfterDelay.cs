/*
 * Waits the configured number of seconds after the component starts, then activates the assigned
 * container object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActivateAfterDelay : MonoBehaviour
{
	public float delay;
	public GameObject container;

	public void Start()
	{
		StartCoroutine(Activate(delay));
	}

	IEnumerator Activate(float delay)
	{
		yield return new WaitForSeconds(delay);

		container.SetActive(true);
	}

}
