/*
 * Links this section's left and right camera nodes to the matching nodes of another section in
 * both directions. For example, ConnectTop gives this nodeRight an Up link to the other nodeRight
 * and gives that node a Down link back. Each call leaves at most one link per direction on both
 * nodes, because any existing link in that direction is removed first.
 */
using UnityEngine;

public class CameraNodeConnector : MonoBehaviour
{
	public CameraNode nodeLeft;
	public CameraNode nodeRight;

	public void ConnectTop(CameraNodeConnector connector)
	{
		Connect(connector, CameraNode.Connection.Direction.Up);
	}

	public void ConnectBottom(CameraNodeConnector connector)
	{
		Connect(connector, CameraNode.Connection.Direction.Down);
	}
	
	void Connect(CameraNodeConnector connector, CameraNode.Connection.Direction direction)
	{
		CreateMutualConnection(nodeRight, connector.nodeRight, direction);
		CreateMutualConnection(nodeLeft, connector.nodeLeft, direction);
	}

	void CreateMutualConnection(CameraNode target, CameraNode node, CameraNode.Connection.Direction direction)
	{
		// Clearing the direction first replaces an old link instead of stacking it, so calling
		// ConnectTop again with a different connector keeps only the latest one.
		RemoveDirection(target, direction);
		Connect(target, node, direction);
		
		// The other node loses its old link in the opposite direction, so it points back only to
		// this target.
		RemoveDirection(node, GetInverse(direction));
		Connect(node, target, GetInverse(direction));
	}

	/// <summary>
	/// Appends without checking for duplicates and relies on RemoveDirection having been called
	/// first.
	/// </summary>
	void Connect(CameraNode target, CameraNode node, CameraNode.Connection.Direction direction)
	{
		target.connections.Add(new CameraNode.Connection()
		{
			direction = direction,
			node = node
		});
	}

	void RemoveDirection(CameraNode node, CameraNode.Connection.Direction direction)
	{
		node.connections.RemoveAll(obj => obj.direction == direction);
	}

	CameraNode.Connection.Direction GetInverse(CameraNode.Connection.Direction direction)
	{
		switch (direction)
		{
			case CameraNode.Connection.Direction.Up: return CameraNode.Connection.Direction.Down;
			case CameraNode.Connection.Direction.Right: return CameraNode.Connection.Direction.Left;
			case CameraNode.Connection.Direction.Down: return CameraNode.Connection.Direction.Up;
			case CameraNode.Connection.Direction.Left: return CameraNode.Connection.Direction.Right;
			// Any value other than the four listed maps to Down.
			default: return CameraNode.Connection.Direction.Down;
		}
	}
}
