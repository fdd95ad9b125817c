/*
 * Each frame copies the target's position plus offset onto only the flagged axes, leaving the
 * other axes of this object unchanged.
 */
using UnityEngine;

public class ObjectFollower : MonoBehaviour {
    public bool x;
    public bool y;
    public bool z;
    public GameObject target;
    public Vector3 offset = Vector3.zero;

    void Update() {
        // With no axis flagged, the target is never read.
        if (x || y || z) {
            var position = transform.position;
            if (x) {
                position.x = target.transform.position.x + offset.x;
            }

            if (y) {
                position.y = target.transform.position.y + offset.y;
            }

            if (z) {
                position.z = target.transform.position.z + offset.z;
            }

            transform.position = position;
        }
    }

    private void Reset() {
        offset = Vector3.zero;
        x = y = z = false;
    }
}
