/*
 * Wraps an item prefab's child sprite so it can be positioned by its top, centre or bottom edge
 * and drawn on a chosen sorting layer. Instances are loaded from the Resources path built by
 * GetResourcePath.
 */
using UnityEngine;

public class HiddenObjectItem : MonoBehaviour
{
    public const string RESOURCE_PATH_FORMAT = "Prefabs/Items/{0}";
    
    private SpriteRenderer _spriteRenderer;

    public Sprite sprite => _spriteRenderer.sprite;

    private void Awake()
    {
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    public void SetVerticalAlignment(VerticalAlignment alignment)
    {
        // Extents are half the sprite's height. For a centre-pivoted sprite 1.2 units tall, Bottom
        // moves the renderer up 0.6 so its lower edge sits on the item's origin, and Top moves it
        // down 0.6.
        var itemCenterBounds = _spriteRenderer.sprite.bounds;
        var verticalExtent = itemCenterBounds.extents.y;
        var itemPosition = _spriteRenderer.transform.localPosition;

        switch (alignment)
        {
            case VerticalAlignment.Top:
                itemPosition.y = -verticalExtent;
                _spriteRenderer.transform.localPosition = itemPosition;
                break;
            case VerticalAlignment.Center:
                // Center also resets x, unlike the other two cases.
                _spriteRenderer.transform.localPosition = Vector3.zero;
                break;
            case VerticalAlignment.Bottom:
                itemPosition.y = verticalExtent;
                _spriteRenderer.transform.localPosition = itemPosition;
                break;
        }
    }
    
    public void SetSortingLayer(string sortingLayer, int order = 0)
    {
        _spriteRenderer.sortingOrder = order;
        _spriteRenderer.sortingLayerName = sortingLayer;
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
    }
    
    public static string GetResourcePath(string itemId)
    {
        // GetResourcePath("key") gives "Prefabs/Items/key".
        return string.Format(RESOURCE_PATH_FORMAT, itemId);
    }
}
