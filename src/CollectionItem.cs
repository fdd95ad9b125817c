/*
 * One cell of the collections popup: shows a hidden-object item's sprite, in full colour when the
 * item is collected (IsActive) and as a dark silhouette when not. Highlight pops the cell for a
 * newly found item; Bounce gives it a short hop when a collection completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CollectionItem : MonoBehaviour
{
    public GameObject background;
    public Image image;
    public Color inactiveColor = new Color(0f, 0f, 0f, 0.5f);

    private bool _isActive;

    public bool IsActive
    {
        get { return _isActive; }
        set
        {
            _isActive = value;
            image.color = value ? Color.white : inactiveColor;
        }
    }

    /// <summary>
    /// Takes the sprite from the item's prefab, the one the house hides, and drops the copy.
    /// </summary>
    public void SetItem(string id)
    {
        GameObject itemObject = Instantiate(Resources.Load(HiddenObjectItem.GetResourcePath(id))) as GameObject;
        HiddenObjectItem item = itemObject.GetComponent<HiddenObjectItem>();

        image.sprite = item.sprite;
        image.SetNativeSize();

        itemObject.SetActive(false);
        Destroy(itemObject);
    }

    public void Highlight()
    {
        transform.localScale = Vector3.one;
        transform.DOScale(1.3f, 0.3f).SetEase(Ease.OutBack).SetLoops(2, LoopType.Yoyo);
    }

    public void Bounce()
    {
        transform.localScale = Vector3.one;
        transform.DOScale(1.15f, 0.1f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);
    }
}
