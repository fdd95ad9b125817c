/*
 * Fades this object's CanvasGroup alpha with DOTween and keeps at most one tween running. Starting
 * a fade or setting alpha kills the previous tween, so its onComplete never fires.
 */
using UnityEngine;
using DG.Tweening;

//simple script to handle fading canvas elements
//adjust fadeDuration in seconds in inspector
[RequireComponent(typeof(CanvasGroup))]
public class FadeableCanvasGroup : MonoBehaviour {

	public float fadeDuration = 0.5f;

	private CanvasGroup _canvasGroup;
	private Tween _currentTween;

	/// <summary>
	/// Looks the component up once and caches it. RequireComponent keeps a CanvasGroup present.
	/// </summary>
	private CanvasGroup canvasGroup {
		get {
			if (_canvasGroup == null) {
				_canvasGroup = GetComponent<CanvasGroup> ();
			}
			return _canvasGroup;
		}
	}

	public void FadeIn(System.Action onComplete) {
		FadeTo (1, fadeDuration, onComplete);
	}

	public void FadeOut(System.Action onComplete) {
		FadeTo (0, fadeDuration, onComplete);
	}

	public void SetAlpha(float alpha) {
		ResetTween ();
		canvasGroup.alpha = alpha;
	}

	private void FadeTo(float targetValue, float duration, System.Action onComplete) {
		ResetTween ();

		_currentTween = canvasGroup.DOFade(targetValue, duration).SetEase(Ease.Linear).OnComplete(() => {
			// Cleared before the callback runs, so a fade started inside onComplete is not killed
			// by ResetTween.
			_currentTween = null;
			onComplete();
		});
	}

	private void ResetTween() {
		if (_currentTween != null) {
			_currentTween.Kill();
			_currentTween = null;
		}
	}
}
