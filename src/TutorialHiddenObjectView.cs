/*
 * Adds tutorial hints to HiddenObjectView: a tapping hint over the asker, a marker over an item's
 * location, and a swipe hint, each shown directly or after a coroutine delay. _state records which
 * hint or timer is current, so ClearAskerHint and a swipe only clear the hints they belong to.
 * Hints are placed by copying a target's x and y.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialHiddenObjectView : HiddenObjectView
{
    enum State {
        None,
        TimerAskerHint,
        HintingAsker,
        HintingItem,
        HintingSwipe
    }

    public GameObject askerContainer;
    public GameObject hintContainer;
    public GameObject tappingHint;
    public GameObject swipingHint;
    public CameraControllerHouseView cameraController;

    /// <summary>
    /// StartTimer leaves this unchanged, so only the asker timer is visible to ClearAskerHint.
    /// </summary>
    State _state = State.None;

    public void SetCameraInput(bool isActive)
    {
        if (isActive) {
            cameraController.UnlockInput();
        } else {
            cameraController.LockInput();
        }
    }

    public void StartAskerHintTimer(float duration, System.Action onTimerFinished)
    {
        _state = State.TimerAskerHint;
        StartCoroutine(Timer(duration, onTimerFinished));
    }

    public void StartTimer(float duration, System.Action onTimerFinished)
    {
        StartCoroutine(Timer(duration, onTimerFinished));
    }

    IEnumerator Timer(float duration, System.Action onTimerFinished)
    {
        yield return new WaitForSeconds(duration);
        onTimerFinished();
    }

    public void ClearAllTimers()
    {
        // Stops every coroutine on this behaviour, including any hint timer, not only the last one
        // started.
        StopAllCoroutines();
    }

    public void ClearAllHints()
    {
        hintContainer.SetActive(false);
        tappingHint.SetActive(false);
        swipingHint.SetActive(false);
        _state = State.None;
    }

    public void ShowSwipingHint()
    {
        Debug.Log ("[TutorialHiddenObjectView] Showing swiping hint");
        swipingHint.SetActive(true);
        _state = State.HintingSwipe;
    }

    public void ShowAskerHint()
    {
        Debug.Log ("[TutorialHiddenObjectView] Showing asker hint");
        // Places the tapping hint 2.5 units above the asker container.
        MoveHint(tappingHint, askerContainer, 0f, 2.5f);
        tappingHint.SetActive(true);
        _state = State.HintingAsker;
    }

    public void ShowFindHint(int locationId)
    {
        Debug.Log ("[TutorialHiddenObjectView] Showing find item hint");
        var location = locations[locationId];
        MoveHint(hintContainer, location.gameObject);
        hintContainer.SetActive(true);
        _state = State.HintingItem;
    }

    public void ClearAskerHint()
    {
        if (_state == State.TimerAskerHint || _state == State.HintingAsker) {
            ClearAllHints();
            ClearAllTimers();
        }
    }

    void MoveHint(GameObject hint, GameObject target, float offsetX = 0f, float offsetY = 0f)
    {
        // Keeps the hint's own z, so only its position in the x-y plane changes.
        var position = hint.transform.position;
        var targetPosition = target.transform.position;
        position.x = targetPosition.x + offsetX;
        position.y = targetPosition.y + offsetY;

        hint.transform.position = position;
    }

    protected virtual void OnEnable()
    {
        // The static LeanTouch event is unsubscribed in OnDisable, so it stops calling a disabled
        // view.
        Lean.Touch.LeanTouch.OnFingerSwipe += OnFingerSwipe;
    }

    protected virtual void OnDisable()
    {
        Lean.Touch.LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }

    void OnFingerSwipe(Lean.Touch.LeanFinger finger)
    {
        var swipeDelta = finger.SwipeScreenDelta;
        // Only a mostly downward swipe counts: a delta of (30, -100) passes because -100 < -30,
        // while (120, -100) fails.
        if (_state == State.HintingSwipe && swipeDelta.y < -Mathf.Abs(swipeDelta.x)) {
            ClearAllHints();
        }
    }
}
