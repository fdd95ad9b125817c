/*
 * One package row in the purchase popup. SetUp shows a checkmark instead of the buy button when
 * the package is purchased and writes the price text, and a touch raises onPurchase with the row's
 * id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IAPPackageView : MonoBehaviour
{
    public string id;

    public Button button;
    public Text priceText;
    public GameObject checkmark;

	/// <summary>
	/// The event starts with an empty handler, so OnTouch can invoke it even when nothing has
	/// subscribed.
	/// </summary>
	public event Action<string> onPurchase = (string a) => {};

	public void SetUp (IAPPackageData data) {
        checkmark.SetActive(data.purchased);
        button.gameObject.SetActive(!data.purchased);
        priceText.text = data.price;
    }

	public void OnTouch() {
		onPurchase(id);
	}
}
