/*
 * Shows the hidden object being searched for. ShowItem instantiates the item prefab, copies its
 * sprite to the UI image and pops the content in after a delay. ResetContent destroys that
 * instance and hides the content again.
 */
using DG.Tweening;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

public class ItemUIView : View
{
	private const float ITEM_POP_UP_DURATION = 0.5f;
	
	public GameObject content;
	public Image image;
	
	private HiddenObjectItem _currentItem;
	private Tween _popUpTween;

	protected override void Awake()
	{
		ResetContent();
	}
	
	private void ResetContent()
	{
		if (_currentItem != null)
		{
			Destroy(_currentItem.gameObject);
		}
		
		_popUpTween.Kill();
		// Scale 0 is the starting point for the pop-up tween.
		content.transform.localScale = Vector3.zero;
		content.SetActive(false);
	}
	
	public void ShowItem(string id)
	{
		_currentItem = CreateItem(id);
		
		image.sprite = _currentItem.sprite;
		image.SetNativeSize();
		
		content.SetActive(true);
		
		// Waits 3 s, then scales from 0 to 1 over 0.5 s with an overshoot.
		_popUpTween = content.transform.DOScale(Vector3.one, ITEM_POP_UP_DURATION).SetEase(Ease.OutBack).SetDelay(3);
	}
	
	public void ClaimCurrentItem()
	{
		ResetContent();
	}

	private HiddenObjectItem CreateItem(string itemId)
	{
		Object item = Resources.Load(HiddenObjectItem.GetResourcePath(itemId));

		GameObject go = Instantiate(item) as GameObject;
		// The instance stays inactive; only its sprite is used.
		go.SetActive(false);
		go.transform.SetParent(transform.parent);

		return go.GetComponent<HiddenObjectItem>();
	}
}
