/*
 * Full-screen cover of the persistent UI that hides scene switches. It starts uncovered. Show
 * activates the cover and fades it in, reporting once the screen is fully covered; Hide fades it
 * out and then deactivates it. A new request replaces a fade still running.
 */
using System;
using strange.extensions.mediation.impl;

public class UITransitionView : View
{
	public FadeableCanvasGroup cover;

	/// <summary>
	/// True from a Show until the next Hide, so the mediator can tell whether a request changes
	/// anything.
	/// </summary>
	public bool covered { get; private set; }

	protected override void Awake()
	{
		cover.SetAlpha(0f);
		cover.gameObject.SetActive(false);

		base.Awake();
	}

	public void Show(Action onCovered)
	{
		covered = true;
		cover.gameObject.SetActive(true);
		cover.FadeIn(onCovered);
	}

	public void Hide()
	{
		covered = false;
		cover.FadeOut(() => {
			cover.gameObject.SetActive(false);
		});
	}
}
