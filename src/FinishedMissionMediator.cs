/*
 * Shows the end-of-mission screen when a MISSION_FINISHED event arrives, then runs a timed
 * celebration. For the first 4 seconds input is ignored, after that a tap is accepted, and at 15
 * seconds the screen continues by itself. Continuing, by tap or by timeout, stores a scene-switch
 * action in UIState and dispatches UI_TRANSITION_SHOW. That action loads the house scene
 * additively and unloads this mediator's own scene.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinishedMissionMediator : EventMediator
{
    private const float CELEBRATION_DURATION_MINIMUM = 4f;
    private const float CELEBRATION_DURATION_MAXIMUM = 15f;

    [Inject] public FinishedMissionView view { get; set; }
    [Inject] public Mission mission { get; set; }
    [Inject] public UIState uiState { get; set; }
    [Inject] public AudioService audioService { get; set; }

    /// <summary>
    /// Gate that lets OnContinue act only once: it stays false until the minimum wait has passed,
    /// and the first accepted continue clears it.
    /// </summary>
    private bool _acceptingInput;
    
    public override void OnRegister()
    {
        base.OnRegister();

        dispatcher.AddListener(EventId.MISSION_FINISHED, OnMissionFinished);
        view.onContinue += OnContinue;
    }

    void OnDestroy()
    {
        dispatcher.RemoveListener(EventId.MISSION_FINISHED, OnMissionFinished);
        view.onContinue -= OnContinue;
    }
    
    private void OnMissionFinished(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {
        view.Show();
        StartCoroutine(Celebrate());
    }
    
    private IEnumerator Celebrate()
    {
        yield return new WaitForSeconds(CELEBRATION_DURATION_MINIMUM);
        _acceptingInput = true;
        // Waits the remaining 15 − 4 = 11 seconds, so the automatic continue fires 15 seconds
        // after Show.
        yield return new WaitForSeconds(CELEBRATION_DURATION_MAXIMUM - CELEBRATION_DURATION_MINIMUM);
        OnContinue();
    }

    private void OnContinue()
    {
        if (_acceptingInput)
        {
            _acceptingInput = false;
            StopAllCoroutines();
            audioService.StopLoop(AudioId.KidsCheer);

            // Stored rather than run here; the scene swap happens only when the stored action is
            // later invoked.
            uiState.continueAction = () =>
            {
                audioService.StopAllLoops();
                audioService.StopMusic();
                SceneManager.LoadSceneAsync("05_House", LoadSceneMode.Additive);
                SceneManager.UnloadSceneAsync(gameObject.scene.name);
            };

            dispatcher.Dispatch(EventId.UI_TRANSITION_SHOW);
        }
    }
}
