/*
 * Moves one staff member out of the truck and through the mission with DOTween sequences. One path
 * runs to a point by the tree and then loops random lure poses; the other, used by the lead, runs,
 * climbs and walks up to the ladder basket and ends with a callback. StartCelebrating and Idle
 * stop the lure loop by clearing _shouldLure, which the coroutine checks after each wait.
 * StartCelebrating also starts its own cheer loop. The character container starts hidden and is
 * shown when a run begins.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class CatMissionStaffController : MonoBehaviour
{
    public GameObject characterContainer;
    public CharacterSpineController spineCharacterController;
    
    /// <summary>
    /// Route points visited in this order: start inside the truck, the ground beside it, the
    /// truck's back, the corner where the climb ends, and the ladder basket.
    /// </summary>
    public GameObject truckStartPosition;
    public GameObject truckGroundPosition;
    public GameObject truckBackPosition;
    public GameObject truckCornerPosition;
    public GameObject truckLadderBasketPosition;
    
    /// <summary>
    /// Loop flags read by the Celebrate and Lure coroutines; clearing one ends that loop at its
    /// next check.
    /// </summary>
    private bool _shouldCelebrate;
    private bool _shouldLure;

    private void Start()
    {
        characterContainer.SetActive(false);
    }

    public void SetSkin(CharacterSkinData data)
    {
        spineCharacterController.SetSkin(data);
    }

    public void RunToTreeAndLure(Vector3 treePosition, Vector3 catPosition)
    {
        // The container is shown and placed at the truck start before the sequence is built, so
        // the position read for the run duration below is the start position.
        characterContainer.SetActive(true);
        var startPosition = truckStartPosition.transform.position;
        var groundPosition = truckGroundPosition.transform.position;
        characterContainer.transform.position = startPosition;
        spineCharacterController.SetState(CharacterSpineController.State.StandMask, CharacterSpineController.Direction.Left);

        var lureSequence = DOTween.Sequence();

        // A 0.2 s hop down to the ground comes before the run.
        lureSequence.Append(characterContainer.transform.DOMove(groundPosition, 0.2f)
            .SetEase(Ease.InOutCirc));

        // Run to tree and give mice
        lureSequence
            .AppendCallback(GetSetSpineStateCallback(CharacterSpineController.State.Run,
                AnimationUtils.GetDirection(groundPosition.x, treePosition.x)))
            .Append(characterContainer.transform.DOMove(treePosition,
                    AnimationUtils.GetDuration(characterContainer.transform.position.x, treePosition.x, 10f, 0.2f))
                .SetEase(Ease.Linear));

        // Start luring
        lureSequence
            .AppendCallback(() =>
            {
                // The flag is set before the coroutine starts so that its loop runs; the lure
                // never ends by itself and needs StartCelebrating or Idle.
                _shouldLure = true;
                StartCoroutine(Lure(catPosition));
            });

        lureSequence.Play();
    }

    public void RunUpLadderAndLure(System.Action onDestinationReached)
    {
        characterContainer.SetActive(true);
        var startPosition = truckStartPosition.transform.position;
        var groundPosition = truckGroundPosition.transform.position;
        var backPosition = truckBackPosition.transform.position;
        var cornerPosition = truckCornerPosition.transform.position;
        var ladderBasketPosition = truckLadderBasketPosition.transform.position;

        characterContainer.transform.position = startPosition;
        spineCharacterController.SetState(CharacterSpineController.State.StandMask, CharacterSpineController.Direction.Left);

        // Steps: hop to the ground in 0.2 s, run to the truck's back, climb to the corner in 1 s,
        // walk to the basket in 2 s, hold LureLevel for 1 s, and only then report arrival.
        var lureSequence = DOTween.Sequence();

        lureSequence.Append(characterContainer.transform.DOMove(groundPosition, 0.2f)
            .SetEase(Ease.InOutCirc));
        
        // Run to ladder
        lureSequence
            .AppendCallback(GetSetSpineStateCallback(CharacterSpineController.State.Run,
                AnimationUtils.GetDirection(groundPosition.x, backPosition.x)))
            .Append(characterContainer.transform.DOMove(backPosition,
                AnimationUtils.GetDuration(characterContainer.transform.position.x, backPosition.x, 10f, 0.2f))
                .SetEase(Ease.Linear));
        
        // Walk up ladder
        lureSequence
            .AppendCallback(GetSetSpineStateCallback(CharacterSpineController.State.Climb, CharacterSpineController.Direction.Left))
            .Append(characterContainer.transform.DOMove(cornerPosition, 1f)
                .SetEase(Ease.Linear))
            .AppendCallback(GetSetSpineStateCallback(CharacterSpineController.State.Walk, CharacterSpineController.Direction.Left))
            .Append(characterContainer.transform.DOMove(ladderBasketPosition, 2f)
                .SetEase(Ease.Linear))
            .AppendCallback(GetSetSpineStateCallback(CharacterSpineController.State.LureLevel, CharacterSpineController.Direction.Left))
            .AppendInterval(1f)
            // Destination reached
            .AppendCallback(() =>
            {
                onDestinationReached.Invoke();
            });

        lureSequence.Play();
    }

    private IEnumerator Lure(Vector3 catPosition)
    {
        while (_shouldLure)
        {
            // Values 0 to 2 are equally likely. LureUp faces from the character's current x toward
            // the cat's x, while the other two poses always face Left.
            var rand = UnityEngine.Random.Range(0, 3);

            switch (rand)
            {
                // Special 
                case 0:
                    spineCharacterController.SetState(CharacterSpineController.State.IdleSpecial, CharacterSpineController.Direction.Left);
                    break;

                // Idle
                case 1:
                    spineCharacterController.SetState(CharacterSpineController.State.Idle, CharacterSpineController.Direction.Left);
                    break;

                // Lure mice
                case 2:
                default:
                    spineCharacterController.SetState(CharacterSpineController.State.LureUp,
                        AnimationUtils.GetDirection(characterContainer.transform.position.x, catPosition.x));
                    break;
            }

            // Each pose holds 2 to 4 s, so a stop request can take up to 4 s to end the loop.
            yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 4f));
        }
    }

    public void StartCelebrating()
    {
        // Clearing _shouldLure stops the lure loop at its next check, so it no longer overwrites
        // the cheer poses.
        _shouldLure = false;
        _shouldCelebrate = true;
        StartCoroutine(Celebrate());
    }

    private IEnumerator Celebrate()
    {
        while (_shouldCelebrate)
        {
            // Each round waits 0.5–1 s, cheers for 2–5 s and returns to Idle; the flag is checked
            // only at the top of a round, so a started round completes.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f));
            spineCharacterController.SetState(CharacterSpineController.State.Cheer, CharacterSpineController.Direction.Left);
            yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 5f));
            spineCharacterController.SetState(CharacterSpineController.State.Idle, CharacterSpineController.Direction.Left);
        }
    }
    
    public void Idle()
    {
        // Both flags are cleared so that any running lure or celebrate loop ends at its next
        // check.
        _shouldLure = false;
        _shouldCelebrate = false;
        spineCharacterController.SetState(CharacterSpineController.State.Idle, CharacterSpineController.Direction.Left);
    }
    
    /// <summary>
    /// Captures state and direction so that the change happens when the sequence reaches this step.
    /// </summary>
    private TweenCallback GetSetSpineStateCallback(CharacterSpineController.State state,
        CharacterSpineController.Direction direction)
    {
        return () =>
        {
            spineCharacterController.SetState(state, direction);
        };
    }
}
