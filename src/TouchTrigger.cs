/*
 * Raises onTouchEvent when a pointer goes down on this object and onTouchReleasedEvent when it is
 * released, through the EventSystem pointer callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class TouchTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    Collider2D _collider;

    public UnityEvent onTouchEvent, onTouchReleasedEvent;

    private void Awake()
    {
        // The collider is fetched only to warn when it is missing; the handlers never use it.
        _collider = GetComponent<Collider2D>();

        if(_collider == null)
        {
            Debug.LogWarningFormat("[TouchTrigger] Collider2D missing on object {0}", gameObject.name);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        onTouchEvent.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        onTouchReleasedEvent.Invoke();
    }
}
