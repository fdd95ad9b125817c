/*
 * Forwards Unity's 2D contact callbacks to two editor-wired events: any trigger or collision start
 * fires onCollision, and any end fires onCollisionExit.
 */
using UnityEngine;
using UnityEngine.Events;

public class Collision2DTrigger : MonoBehaviour
{
    public UnityEvent onCollision;
    public UnityEvent onCollisionExit;

    /// <summary>
    /// Every contact fires, whatever the other collider is.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        onCollision.Invoke();
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        onCollision.Invoke();
    }

    private void OnCollisionExit2D(Collision2D coll)
    {
        onCollisionExit.Invoke();
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        onCollisionExit.Invoke();
    }
}
