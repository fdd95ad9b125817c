using UnityEngine;

/// <summary>
/// Makes it easier to see which transform is which when working with a mulitude of transforms.
/// </summary>
public class CharacterMovementPosition : MonoBehaviour {

    public float x { get { return transform.position.x; } }
    public float y { get { return transform.position.y; } }
    public float z { get { return transform.position.z; } }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "CharacterMovementPositionIcon.png", true);
    }
}
