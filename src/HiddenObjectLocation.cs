/*
 * Marks a spot where one item can be hidden. SetItem places and bottom-aligns an item in place of
 * the default decoration, and Reset restores the empty state. A touch trigger, switched by
 * SetTouchActive, lets OnTouched raise onLocationTouched with the location's id, which the view
 * assigns.
 */
using System;
using UnityEngine;

public class HiddenObjectLocation : MonoBehaviour
{
    /// <summary>
    /// The no-op default means raising the event needs no null check.
    /// </summary>
    public event Action<int> onLocationTouched = (a) => {};

    public HiddenObjectSizeId size;
    public GameObject touchTrigger;
    public GameObject defaultItem;
    public HiddenObjectItem item;
    public int id;
    public string roomId;
    
    public bool touchIsActive { get; private set; }
    
    public void SetItem(HiddenObjectItem newItem)
    {
        RemoveItem();
        SetDefaultItemActive(false);
        
        newItem.transform.SetParent(transform);
        newItem.transform.localScale = Vector3.one;
        newItem.transform.localPosition = Vector3.zero;
        
        // Bottom alignment rests the sprite's lower edge on the location's point.
        newItem.SetVerticalAlignment(HiddenObjectItem.VerticalAlignment.Bottom);
        
        item = newItem;
    }

    private void RemoveItem()
    {
        if (item != null)
        {
            // Deactivated first because Destroy takes effect only at the end of the frame, so the
            // item disappears at once.
            item.gameObject.SetActive(false);
            Destroy(item.gameObject);
            item = null;
        }
    }
    
    public void Reset()
    {
        RemoveItem();
        SetDefaultItemActive(true);
        SetTouchActive(false);
    }
    
    private void SetDefaultItemActive(bool active)
    {
        if (defaultItem != null)
        {
            defaultItem.SetActive(active);
        }
    }

    public void SetTouchActive(bool active)
    {
        touchTrigger.gameObject.SetActive(active);
        touchIsActive = active;
    }

    public void OnTouched()
    {
        onLocationTouched(id);
    }

    /// <summary>
    /// Only id, size and roomId are copied, giving the mediator a plain record to match item sizes
    /// against.
    /// </summary>
    public LocationData ToData()
    {
        var result = new LocationData();
        result.id = id;
        result.size = size;
        result.roomId = roomId;
        return result;
    }
    
    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "HiddenObjectLocationIcon.png");
    }
}
