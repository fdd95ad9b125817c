/*
 * Tracks one finger on this object's 2D collider. While exactly one touch is beginning or moving,
 * it converts the screen point to world space through the main camera. It stores that point in
 * position only when it hits this collider. isTouched is true for any such touch, even one off the
 * collider, and a stationary finger clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchFollower : MonoBehaviour
{
    Collider2D _collider;

    public bool isTouched { get; private set; }
    public bool catchAll = false;
    public Vector2 position;

    private void Awake()
    {
        // Other code here reads the collider without a null check; a missing one is only logged.
        _collider = GetComponent<Collider2D>();

        if(_collider == null)
        {
            Debug.LogWarningFormat("[TouchTrigger] Collider2D missing on object {0}", gameObject.name);
        }
    }

    private void Update()
    {
        if (IsTouched())
        {
            Vector3 touchPosition = GetTouchPosition();
            Vector3 touchWorldPosition = Camera.main.ScreenToWorldPoint(touchPosition);
            Vector2 touchPos = new Vector2(touchWorldPosition.x, touchWorldPosition.y);
            if (OverlapsWithCollider(touchPos))
            {
                position = touchPos;
            }
            isTouched = true;
        }
        else
        {
            isTouched = false;
        }
    }

    private bool OverlapsWithCollider(Vector2 touchPos)
    {
        bool overlaps = false;
        if (!catchAll)
        {
            // Without catchAll only the single collider OverlapPoint returns is compared, so
            // another collider at that point hides this one; catchAll checks every overlapping
            // collider.
            overlaps = _collider == Physics2D.OverlapPoint(touchPos);
        }
        else
        {
            var collidedColliders = new List<Collider2D>(Physics2D.OverlapPointAll(touchPos));
            overlaps = collidedColliders.Contains(_collider);
        }
        return overlaps;
    }

    private Vector3 GetTouchPosition()
    {
        // Only the first touch is read, which IsTouched has limited to exactly one.
        return Input.GetTouch(0).position;
    }

    private bool IsTouched()
    {
        return Input.touchCount == 1 && (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved);
    }
}
