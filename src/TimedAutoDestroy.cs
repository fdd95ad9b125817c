/*
 * Destroys its GameObject a set number of seconds after Start, checked every physics step.
 */
using UnityEngine;

public class TimedAutoDestroy : MonoBehaviour {
    public int secondsUntilRemove = -1;
    float _killTimeStamp = -1;

    // Use this for initialization
    void Start () {
        // With zero or a negative value the stamp stays -1, so the object is destroyed on the
        // first physics step.
        if(secondsUntilRemove > 0) {
            _killTimeStamp = Time.time + secondsUntilRemove;
        }
    }

    void FixedUpdate () {
        if(Time.time > _killTimeStamp) {
            Destroy(gameObject);
        }
    }
}
