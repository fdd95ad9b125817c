/*
 * Slides a panel in from one screen width to the right and back out with DOTween over half a
 * second. Setup must run first, since it records the resting position that Show and Hide tween
 * toward.
 */
using DG.Tweening;
using UnityEngine;

public class MoreAppsView : MonoBehaviour
{
	private Vector3 targetPos;
	
	public void Setup()
	{
		gameObject.SetActive(false);
		targetPos = gameObject.transform.position;
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		transform.position = new Vector3(targetPos.x + Screen.width, targetPos.y, targetPos.z);
		transform.DOMoveX(targetPos.x, 0.5f);
	}
	
	public void Hide()
	{
		transform.DOMoveX(targetPos.x + Screen.width, 0.5f).OnComplete(() => 
			{
				gameObject.SetActive(false);
			});
	}
}
