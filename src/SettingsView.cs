/*
 * Drives the settings screen. It exposes the toggle states and the chosen language as properties,
 * and turns UI callbacks into parameterless events for whatever subscribes to them. A uniform pick
 * travels from UniformSelectionController through this view's onUniformSelected event, but the
 * highlight only changes when SetUniformSelected is called back. Init must run before uniform
 * picks are relayed, because that is where the subscription is made. The two scene methods swap
 * the settings scene for another additively loaded scene and free unused assets once the settings
 * scene is unloaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Controls behaviour of Settings ui screen.
/// </summary>
public class SettingsView : strange.extensions.mediation.impl.View
{
    /// <summary>
    /// Copied into a list so that IndexOf and indexing can map between locale strings and dropdown
    /// positions. The dropdown options must be in the same order as this list.
    /// </summary>
    private List<string> languages = new List<string>(Language.supportedLanguages);

    public Dropdown dropdown;
    public Toggle musicToggle;
    public Toggle soundFXToggle;
    public Toggle videoAdsToggle;
    public Toggle selectVehicleToggle;
    public UniformSelectionController uniformSelection;
    public GameObject resetUserPopup;

    /// <summary>
    /// Each event starts with an empty delegate, so raising it with no subscribers does not throw.
    /// </summary>
    public event Action onResetUser = delegate { };
    public event Action onLanguageChanged = delegate { };
    public event Action onBack = delegate { };
    public event Action onCredits = delegate { };
    public event Action onMusicToggled = delegate { };
    public event Action onSoundFXToggled = delegate { };
    public event Action onVideoAdsToggled = delegate { };
    public event Action onSelectVehicleToggled = delegate { };
    public event Action<CharacterUniformId> onUniformSelected = delegate { };

    /// <summary>
    /// Indexes languages by the dropdown position, which is the reverse of the mapping Init does.
    /// </summary>
    public string selectedLanguage { get { return languages[dropdown.value]; } }
    public bool musicActive { get { return musicToggle.isOn; } set { musicToggle.isOn = value; } }
    public bool soundFXActive { get { return soundFXToggle.isOn; } set { soundFXToggle.isOn = value; } }
    public bool videoAdsActive { get { return videoAdsToggle.isOn; } set { videoAdsToggle.isOn = value; } }
    public bool selectVehicleActive { get { return selectVehicleToggle.isOn; } set { selectVehicleToggle.isOn = value; } }

    public void Init(string locale)
    {
        dropdown.value = languages.IndexOf(locale);
        uniformSelection.onUniformSelected += OnUniformSelected;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        uniformSelection.onUniformSelected -= OnUniformSelected;
    }

    public void SetVideoAdsToogle(bool isActive)
    {
        // Shows or hides the whole toggle object and leaves its isOn value as it is.
        videoAdsToggle.gameObject.SetActive(isActive);
    }

    public void SetUniformSelected(CharacterUniformId uniform)
    {
        uniformSelection.SetUniformSelected(uniform);
    }

    void OnUniformSelected(CharacterUniformId uniform)
    {
        onUniformSelected(uniform);
    }

    public void OnResetUser()
    {
        onResetUser();
    }

    public void OnCloseResetUserPopup()
    {
        resetUserPopup.SetActive(false);
    }

    public void OnShowResetUserPopup()
    {
        resetUserPopup.SetActive(true);
    }

    public void OnLanguageClick()
    {
        onLanguageChanged();
    }

    public void OnBackClick()
    {
        onBack();
    }

    public void OnMusicToggled()
    {
        onMusicToggled();
    }

    public void OnSoundFXToggled()
    {
        onSoundFXToggled();
    }

    public void OnVideoAdsToggle()
    {
        onVideoAdsToggled();
    }

    public void OnSelectVehicleToggle()
    {
        onSelectVehicleToggled();
    }

    public void ReturnToHomeScene()
    {
        SceneManager.LoadSceneAsync("04_Home", LoadSceneMode.Additive);
        var op = SceneManager.UnloadSceneAsync("08_Settings");
        // Unused assets are released only after the unload finishes, when the settings scene no
        // longer references them.
        op.completed += (obj) =>
        {
            Resources.UnloadUnusedAssets();
        };
    }

    public void OnCredits()
    {
        onCredits();
    }

    public void LoadCreditsScene()
    {
        SceneManager.LoadSceneAsync("09_Credits", LoadSceneMode.Additive);
        var op = SceneManager.UnloadSceneAsync("08_Settings");
        op.completed += (obj) =>
        {
            Resources.UnloadUnusedAssets();
        };
    }

}
