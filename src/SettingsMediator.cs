/*
 * Connects the settings screen to user state, audio and localization. On register it fills the
 * view from current values and subscribes to each view event; on destroy it unsubscribes them all.
 * Toggle and uniform handlers copy the view's value into the services and UserState, then dispatch
 * SAVE_USER_STATE. Reset and language change are forwarded as events. Back, the hardware back
 * action and credits share one input gate, so whichever runs first blocks the others.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

public class SettingsMediator : EventMediator
{
    /// <summary>
    /// Key under which OnBack is registered with UIState; OnDestroy removes the same key.
    /// </summary>
    private const string BACK_BUTTON_ACTION_ID = "settings";

    [Inject] public SettingsView view { get; set; }
    [Inject] public UserState userState { get; set; }
    [Inject] public StorageService storage { get; set; }
    [Inject] public AudioService audioService { get; set; }
    [Inject] public Localization localization { get; set; }
    [Inject] public UIState uiState { get; set; }

    /// <summary>
    /// Set true only at the end of OnRegister. The first back or credits action clears it, so a
    /// repeated call returns early instead of starting a second scene change.
    /// </summary>
    private bool _acceptingInput;

    public override void OnRegister()
    {
        InitializeView();

        view.onResetUser += OnReset;
        view.onLanguageChanged += OnLanguageChanged;
        view.onBack += OnBack;
        view.onMusicToggled += OnMusicToggled;
        view.onSoundFXToggled += OnSoundFXToggled;
        view.onVideoAdsToggled += HandleVideoAdsToggled;
        view.onSelectVehicleToggled += HandleSelectVehicleToggled;
        view.onUniformSelected += OnUniformSelected;
        view.onCredits += OnCreditsClicked;

        uiState.AddBackButtonAction(BACK_BUTTON_ACTION_ID, OnBack);
        _acceptingInput = true;
    }

    private void InitializeView()
    {
        // The view is filled from the current service and user-state values before any handler is
        // attached.
        view.Init(userState.language);
        view.soundFXActive = audioService.effectsActive;
        view.musicActive = audioService.musicActive;
        view.videoAdsActive = userState.enableVideoAds;
        view.selectVehicleActive = userState.enableSelectVehicle;
        view.SetUniformSelected(localization.uniformId);

        view.SetVideoAdsToogle(!userState.purchases.HasBoughtAllVehicles());
    }

    private void OnDestroy()
    {
        view.onResetUser -= OnReset;
        view.onLanguageChanged -= OnLanguageChanged;
        view.onBack -= OnBack;
        view.onMusicToggled -= OnMusicToggled;
        view.onSoundFXToggled -= OnSoundFXToggled;
        view.onVideoAdsToggled -= HandleVideoAdsToggled;
        view.onSelectVehicleToggled -= HandleSelectVehicleToggled;
        view.onUniformSelected -= OnUniformSelected;
        view.onCredits -= OnCreditsClicked;
        uiState.RemoveBackButtonAction(BACK_BUTTON_ACTION_ID);
    }

    private void OnUniformSelected(CharacterUniformId uniform)
    {
        audioService.PlayEffect(AudioId.UIButtonClickedStandard);
        // The uniform is applied to localization, the view and user state in turn, then persisted
        // by the save event.
        localization.uniformId = uniform;
        view.SetUniformSelected(uniform);
        userState.uniform = uniform;
        dispatcher.Dispatch(EventId.SAVE_USER_STATE);
    }

    private void OnReset()
    {
        Debug.Log("[SettingsMediator::OnReset] Resetting user state");
        // Only logs and dispatches RESET_USER; this mediator changes no state itself.
        dispatcher.Dispatch(EventId.RESET_USER);
    }

    private void OnBack()
    {
        if (!_acceptingInput)
        {
            return;
        }
        
        _acceptingInput = false;

        audioService.PlayEffect(AudioId.UIButtonClickedStandard);
        view.ReturnToHomeScene();
    }

    private void OnLanguageChanged()
    {
        audioService.PlayEffect(AudioId.UIButtonClickedStandard);
        // The language comes from the view rather than from the event, and is sent as the payload
        // before returning home.
        string language = view.selectedLanguage;
        Debug.LogFormat("[SettingsMediator::OnLanguageChanged] Changing language={0}", language);
        dispatcher.Dispatch(EventId.LANGUAGE_CHANGED, language);
        view.ReturnToHomeScene();
    }

    private void OnSoundFXToggled()
    {
        audioService.PlayEffect(AudioId.UIButtonClickedStandard);
        Debug.LogFormat("[SettingsMediator::OnSoundFXToggled] Setting sound FX active={0}", view.soundFXActive);
        // Applied to the audio service at once and mirrored into UserState so the save event
        // persists it.
        audioService.effectsActive = view.soundFXActive;
        userState.sfxActive = view.soundFXActive;
        dispatcher.Dispatch(EventId.SAVE_USER_STATE);
    }

    private void OnMusicToggled()
    {
        audioService.PlayEffect(AudioId.UIButtonClickedStandard);
        Debug.LogFormat("[SettingsMediator::OnMusicToggled] Setting music active={0}", view.musicActive);
        audioService.musicActive = view.musicActive;
        userState.musicActive = view.musicActive;
        dispatcher.Dispatch(EventId.SAVE_USER_STATE);
    }

    private void HandleSelectVehicleToggled()
    {
        audioService.PlayEffect(AudioId.UIButtonClickedStandard);
        Debug.LogFormat("[SettingsMediator::HandleSelectVehicleToggled] Setting vehicleToggleActive={0}", view.selectVehicleActive);
        // Stored only in UserState; no service setting changes here.
        userState.enableSelectVehicle = view.selectVehicleActive;
        dispatcher.Dispatch(EventId.SAVE_USER_STATE);
    }

    private void HandleVideoAdsToggled()
    {
        audioService.PlayEffect(AudioId.UIButtonClickedStandard);
        Debug.LogFormat("[SettingsMediator::HandleVideoAdsToggled] Setting videoAdsActive={0}", view.videoAdsActive);
        // Like the vehicle toggle, this only updates UserState and requests a save.
        userState.enableVideoAds = view.videoAdsActive;
        dispatcher.Dispatch(EventId.SAVE_USER_STATE);
    }
    
    private void OnCreditsClicked()
    {
        if (!_acceptingInput)
        {
            return;
        }

        _acceptingInput = false;
        view.LoadCreditsScene();
    }
}
