/*
 * Holds a room's string id, which RoomView reads from the same GameObject.
 */
using UnityEngine;

public class RoomId : MonoBehaviour
{
	public string id;
}
