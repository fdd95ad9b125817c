/*
 * Shows an editor gizmo icon at this object's position in the Scene view, scaled with camera
 * distance.
 */
using UnityEngine;

public class DynamicFloorPosition : MonoBehaviour
{
    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "DynamicFloorPositionIcon.png", true);
    }
}
