/*
 * Lets its mediator show or hide the referenced house button object.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

public class TutorialHideHouseButtonView : View
{
    public GameObject houseButton;

    public void SetHouseButtonVisible(bool isVisible)
    {
        houseButton.SetActive(isVisible);
    }
}
