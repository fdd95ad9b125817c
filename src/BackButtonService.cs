/*
 * On first Setup, creates the component that watches the back key and re-raises its presses
 * through this class's own event, so subscribers never touch the component.
 */
using System;
using UnityEngine;

public class BackButtonService
{
  private BackButtonServiceComponent _serviceComponent;

  public event Action onBackButtonPressed = delegate { };

  public void Setup()
  {
    if (_serviceComponent == null)
    {
      GameObject gameObject = new GameObject();
      gameObject.name = "Back Button Service";
      _serviceComponent = gameObject.AddComponent<BackButtonServiceComponent>();
      _serviceComponent.onBackButtonPressed += OnBackButtonPressed;
    }
  }

  private void OnBackButtonPressed()
  {
    onBackButtonPressed();
  }
}
