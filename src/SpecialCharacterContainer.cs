/*
 * A component that only holds a string id set on its object.
 */
using UnityEngine;

public class SpecialCharacterContainer : MonoBehaviour
{
	public string id;
}
