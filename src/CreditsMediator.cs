/*
 * Fills the credits view with the player's uniform and region from localization, starts its
 * animations and registers a back-button handler under a fixed key, removing it again on destroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

public class CreditsMediator : EventMediator {
  private const string BACK_BUTTON_ACTION_ID = "credits";

  [Inject] public CreditsView view { get; set; }
  [Inject] public Localization localization { get; set; }
  [Inject] public UIState uiState { get; set; }

  public override void OnRegister () {
    base.OnRegister();
    Setup();
    view.StartAnimations();
    uiState.AddBackButtonAction(BACK_BUTTON_ACTION_ID, view.OnBack);
  }

  private void OnDestroy() {
    // Uses the same key as at registration, so only this screen's handler is removed.
    uiState.RemoveBackButtonAction(BACK_BUTTON_ACTION_ID);
  }

  private void Setup() {
    view.Setup(new CharacterSkinData() {
      uniform = localization.uniformId,
      region = localization.regionId
    });
  }
}
