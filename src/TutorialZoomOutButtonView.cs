/*
 * Shows or hides the zoom-out hint object as its mediator decides.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

public class TutorialZoomOutButtonView : View
{
    public GameObject hintContainer;

    public void SetTutorialActive(bool setActive)
    {
        hintContainer.SetActive(setActive);
    }
}
