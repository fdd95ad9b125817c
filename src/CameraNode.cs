/*
 * A stop for the camera: it centres on this object's x and y with the orthographic size
 * cameraSize. Connections name the stop reached by a swipe in each direction; they are set in the
 * scene or linked at runtime (CameraNodeConnector, TutorialHouseView). zoomedOut marks overview
 * stops, as opposed to close-ups of a room.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraNode : MonoBehaviour
{
	[Serializable]
	public class Connection
	{
		public enum Direction
		{
			Up,
			Right,
			Down,
			Left
		}

		public Direction direction;
		public CameraNode node;
	}

	public float cameraSize = 5f;
	public bool zoomedOut;
	public List<Connection> connections = new List<Connection>();

	public float x { get { return transform.position.x; } }
	public float y { get { return transform.position.y; } }
}
