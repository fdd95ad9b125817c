/*
 * Drives an idle staff character through a random loop of plain idles, special idles and runs
 * between marker positions, with interruptions for tickling, player-directed moves and external
 * locks. PlayNextIdleState picks a weighted state, and each branch schedules the next pick through
 * Invoke, the tween's completion or the tickle coroutine, so the loop continues only while the
 * internal state is Active. StopIdleAnimation tears down all of those continuations, and
 * ResumeIdleAnimation restarts the loop once every lock is released.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class IdleCharacterController : MonoBehaviour
{
    private const float MOVEMENT_SPEED = 3.0f;

    public enum State {
        Moving,
        Idle,
        IdleSpecial,
        Tickling,
        Locked
    }

    [System.Serializable]
    public class StateConfiguration {
        public State state;
        public int probability;
        public float durationMin;
        public float durationMax;
    }

    public CharacterSpineController spineCharacterController;
    public GameObject characterContainer;
    public List<GameObject> positions;

    public List<StateConfiguration> stateConfigurations;

    public bool autostart = false;

    private enum InternalState {
        None,
        Active,
        Inactive,
        Tickling,
        Locked
    }

    private InternalState _state = InternalState.None;
    private Tweener _currentTween;

    /// <summary>
    /// Counts outstanding StopIdleAnimation(true) calls; the loop restarts only when it falls back
    /// to zero, so each nested lock must be resumed.
    /// </summary>
    private int _restartLock = 0;

    private void Start() {
        if (autostart && _restartLock <= 0) {
            _state = InternalState.Active;
            Invoke("PlayNextIdleState", 0.1f);
        }
    }

    public void StopIdleAnimation(bool lockRestart = false) {
        // Killing the tween, cancelling invokes and stopping coroutines removes the paths that
        // would call PlayNextIdleState again.
        if (_currentTween != null) {
            _currentTween.Kill();
            _currentTween = null;
        }
        CancelInvoke();
        StopAllCoroutines();

        _state = InternalState.Inactive;

        if (lockRestart)
        {
            _restartLock++;
            _state = InternalState.Locked;
        }
    }

    public void ResumeIdleAnimation()
    {
        UnlockAnd(PlayNextIdleState);
    }

    void UnlockAnd(System.Action onUnlocked)
    {
        if (_restartLock > 0)
        {
            _restartLock--;
            // only start the animation again if this was the last active lock
            if (_restartLock == 0)
            {
                _state = InternalState.Active;
                onUnlocked();
            }
        }
        else
        {
            _state = InternalState.Active;
            onUnlocked();
        }
    }

    public void StartTickling() {
        if (_state == InternalState.Active) {
            StopIdleAnimation();
            StartCoroutine(RunTickling());
        }
    }

    private IEnumerator RunTickling() {
		Singleton.Get<AudioService>().PlayEffect(AudioId.StaffTickle);

        spineCharacterController.SetState(CharacterSpineController.State.Tickle, CharacterSpineController.Direction.Left);
        _state = InternalState.Tickling;

        var duration = Random.Range(1.0f, 1.5f);
        yield return new WaitForSeconds(duration);
        

        // A tickle ends with a run to a different position rather than an idle in place.
        _state = InternalState.Active;
        StartNewMove();
    }

	public void MoveIfAcceptingInput(Vector3 targetPosition, System.Action onSuccess) {
		if (_state == InternalState.Active) {
            StopIdleAnimation();

            MoveTo(targetPosition);
			// StopIdleAnimation left the state Inactive; setting it back to Active lets the
			// tween's completion continue the idle loop.
			_state = InternalState.Active;
            onSuccess();
        }
	}

    private void PlayNextIdleState()
    {
        if (_state != InternalState.Active) {
            return;
        }

        // Weighted pick over cumulative borders: probabilities 50, 30 and 20 give borders 50, 80
        // and 100, and a roll of 65 is first below 80, which selects the second configuration.
        int totalProbability = 0;
        List<int> borders = new List<int>();
        foreach (var s in stateConfigurations)
        {
            totalProbability += s.probability;
            borders.Add(totalProbability);
        }

        var rand = Random.Range(0, totalProbability);
        int idx = borders.FindIndex(obj => rand < obj);
        var stateConfiguration = stateConfigurations[idx];

        var state = stateConfiguration.state;
        var duration = Random.Range(stateConfiguration.durationMin, stateConfiguration.durationMax);

        switch (state) {
            case State.Moving:
                StartNewMove();
                break;

            case State.IdleSpecial:
                spineCharacterController.SetState(CharacterSpineController.State.IdleSpecial, CharacterSpineController.Direction.Left);
                Invoke("PlayNextIdleState", duration);
                break;

            // Configurations with Tickling or Locked fall through here and play a plain idle.
            default:
            case State.Idle:
                spineCharacterController.SetState(CharacterSpineController.State.Idle, CharacterSpineController.Direction.Left);
                Invoke("PlayNextIdleState", duration);
                break;
        }
    }

    private void StartNewMove()
    {
        // Only positions more than one unit away count, so a move never targets the spot the
        // character already stands on; if there are none, the next pick is retried shortly.
        var otherPositions = positions.FindAll(obj => Mathf.Abs((obj.transform.position - characterContainer.transform.position).magnitude) > 1.0f);
        if (otherPositions.Count == 0) {
            Invoke("PlayNextIdleState", 0.1f);
            return;
        }

        var idx = Random.Range(0, otherPositions.Count);
        var targetPosition = otherPositions[idx];

        MoveTo(targetPosition.transform.position);
    }
    
    private void MoveTo(Vector3 endPosition)
    {
        var duration = AnimationUtils.GetDuration(characterContainer.transform.position.x, endPosition.x, MOVEMENT_SPEED, 0.2f);
        // On arrival the tween clears itself and draws the next idle state.
        _currentTween = characterContainer.transform.DOMove(endPosition, duration).SetEase(Ease.Linear).OnComplete(() => {
            _currentTween = null;
            PlayNextIdleState();

        });

        // The run direction is derived from the current and target x coordinates.
        spineCharacterController.SetState(CharacterSpineController.State.Run, AnimationUtils.GetDirection(characterContainer.transform.position.x, endPosition.x));
    }
}
