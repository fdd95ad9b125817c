/*
 * Shows or hides the home, zoom-out and alert button groups with a fade.
 */
using strange.extensions.mediation.impl;

public class HouseButtonsUIView : View
{
	public FadeableCanvasGroup homeButton;
	public FadeableCanvasGroup zoomOutButton;
	public FadeableCanvasGroup alertButton;
	
	public void SetHomeButtonVisible(bool isVisible)
	{
		SetVisible(homeButton, isVisible);
	}

	public void SetZoomOutButtonVisible(bool isVisible)
	{
		SetVisible(zoomOutButton, isVisible);
	}

	public void SetAlertButtonVisible(bool isVisible)
	{
		SetVisible(alertButton, isVisible);
	}

	private void SetVisible(FadeableCanvasGroup canvas, bool isVisible)
	{
		if (isVisible)
		{
			// Activated before the fade so the fade-in can be seen.
			canvas.gameObject.SetActive(true);

			canvas.FadeIn(() => { });
		}
		else
		{
			// Deactivated only after the fade-out finishes, so the button stays visible while it
			// fades.
			canvas.FadeOut(() => {
				canvas.gameObject.SetActive(false);	
			});
		}
	}
}
