/*
 * Drives a Spine-animated character that floats in place, idles at random, flies between movement
 * nodes and, when handed an item, waves until clicked, then shows an ask bubble with a looping
 * sound before reporting that the search has started. The state moves from GetAttention to
 * AskForItem to SearchStarted through AskForItem, OnClick and AskAnimation, and Clear returns it
 * to Inactive. Idling is a coroutine gated by _shouldIdle, so StopIdle must run before another
 * animation takes over and StartIdle afterwards. _idleCoroutine and _movementTween are kept so
 * both can be cancelled.
 */
using Spine.Unity;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using DorteTro.Shared.Extensions;

public class GhostItemAskerController : ItemAskerController
{
    private const string ANIMATION_ID_GETTING_ATTENTION = "wave";
    private const string ANIMATION_ID_ASK = "ask";
    private const string ANIMATION_ID_TICKLE = "tickle";
    
    public GameObject itemContainer;
    public GameObject askForItemContainer;
    public GameObject characterContainer;
    public SkeletonAnimation spine;
    public CharacterMovementPosition[] movementNodes;
    
    private State _state;
    private Sequence _hoverSequence;
    /// <summary>
    /// True while the idle loop should keep running; Tickle reads it to tell whether idling is
    /// still off after the tickle.
    /// </summary>
    private bool _shouldIdle = false;
    private Tween _movementTween;
    private Coroutine _idleCoroutine;
    
    private void Awake()
    {
        askForItemContainer.gameObject.SetActive(false);

        // The container bobs between y = -1 and y = +1, half of hoverAmount each way, taking 3
        // seconds per leg and reversing forever through the Yoyo loop.
        var hoverAmount = 2f;
        var initialPosition = characterContainer.transform.localPosition;
        initialPosition.y = -0.5f * hoverAmount;
        characterContainer.transform.localPosition = initialPosition;

        _hoverSequence = DOTween.Sequence();
        _hoverSequence.Append(characterContainer.transform.DOLocalMoveY(0.5f * hoverAmount, 3f).SetEase(Ease.InOutSine));
        _hoverSequence.SetLoops(-1, LoopType.Yoyo);
        _hoverSequence.Play();
        
        // Idling starts at wake only if the state still reads Inactive.
        if (_state == State.Inactive)
        {
            spine.Initialize(false);
            StartIdle();
        }
    }

    private void StartIdle(bool forceMove = false)
    {
        _shouldIdle = true;
        _idleCoroutine = StartCoroutine(IdleAnimation(forceMove));
    }

    private IEnumerator IdleAnimation(bool forceMove = false)
    {
        while (_shouldIdle)
        {
            // Non-move animations hold for 1 to 3 seconds before the next pick.
            var duration = Random.Range(1f, 3f);
            
            // Integer Random.Range excludes its upper bound, so picks run from 0 to 5. Four of the
            // six play a standing animation, and 4 or 5 fall to the flight branch, a one-in-three
            // chance. forceMove forces a flight on the first pass only.
            var rand = !forceMove ? Random.Range(0, 6) : 5;
            forceMove = false;
            switch (rand)
            {
                case 0:
                    spine.state.SetAnimation(0, "blink", true);
                    break;
                case 1:
                    spine.state.SetAnimation(0, "idle", true);
                    break;
                case 2:
                    spine.state.SetAnimation(0, "stand", true);
                    break;
                case 3:
                    spine.state.SetAnimation(0, "blink", true);
                    break;
                default:
                    var nodeIndex = Random.Range(0, movementNodes.Length);
                    var moveNode = movementNodes[nodeIndex];
                    var currentX = characterContainer.transform.position.x;
                    var destinationX = moveNode.transform.position.x;
                    
                    // The wait is replaced by the flight time, so the next pick comes when the
                    // tween finishes.
                    duration = AnimationUtils.GetDuration(currentX, destinationX);
                    _movementTween = characterContainer.transform
                        .DOMoveX(destinationX, duration)
                        .SetEase(Ease.InOutSine)
                        .OnComplete(() => _movementTween = null);
                        
                    // Faces left when the destination lies left of the current x.
                    spine.skeleton.flipX = currentX > destinationX;
                    spine.state.SetAnimation(0, "fly", true);
                    break;
            }

            yield return new WaitForSeconds(duration);
        }
    }
    
    private void StopIdle()
    {
        _shouldIdle = false;
        // Kills any flight in progress so the character stops where it is.
        _movementTween.Kill();
        
        if (_idleCoroutine != null)
        {
            StopCoroutine(_idleCoroutine);
            _idleCoroutine = null;
        }
    }
    
    public override void AskForItem(HiddenObjectItem item)
    {
        Debug.LogFormat("[GhostItemAskerController::AskForItem] Getting attention item={0}", item.gameObject.name);
        StopIdle();
        spine.state.SetAnimation(0, ANIMATION_ID_GETTING_ATTENTION, true);
        // The item is reparented to itemContainer with unit scale and zero offset, and drawn on
        // the overlay layer at order 100 so it shows above the scene.
        item.transform.SetParent(itemContainer.transform);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        item.SetSortingLayer(SORTING_LAYER_OVERLAY, 100);
        
        // From here a click on the character calls StartSearch.
        _state = State.GetAttention;
    }
    
    public override void Clear()
    {
        // Only the ask phase has the bubble and audio loop running. StopAllCoroutines also ends
        // AskAnimation before it could set SearchStarted.
        if (_state == State.AskForItem)
        {
            StopAllCoroutines();
            askForItemContainer.gameObject.SetActive(false);
            Singleton.Get<AudioService>().StopLoop(AudioId.StaffAskForItem);
        }

        // SearchStarted is left out because AskAnimation has already restarted idling, and
        // starting it again would run a second idle coroutine.
        if (_state == State.AskForItem || _state == State.GetAttention)
        {
            StartIdle();
        }

        _state = State.Inactive;
        
        // Destroys the item shown above the character.
        foreach (Transform child in itemContainer.transform)
        {
            Destroy(child.gameObject);
        }
    }

    public void OnClick()
    {
        if (_state == State.GetAttention)
        {
            StartSearch();
        }
        else if (_state == State.Inactive && _shouldIdle)
        {
            // Tickle runs as a separate coroutine, so stopping idle does not cancel it.
            StopIdle();
            StartCoroutine(Tickle());
        }
    }

    private IEnumerator Tickle()
    {
        spine.state.SetAnimation(0, ANIMATION_ID_TICKLE, true);
        yield return new WaitForSeconds(3.5f);

        // Idling resumes, starting with a flight, only if nothing else took over during the 3.5
        // seconds. An AskForItem call in that time changes the state, so idle stays off.
        if (_state == State.Inactive && !_shouldIdle)
        {
            StartIdle(true);
        }
    }
    
    private void StartSearch()
    {
        _state = State.AskForItem;
        
        StartCoroutine(AskAnimation());
    }
    
    private IEnumerator AskAnimation()
    {
        spine.state.SetAnimation(0, ANIMATION_ID_ASK, true);
        askForItemContainer.gameObject.SetActive(true);
        Singleton.Get<AudioService>().PlayLoop(AudioId.StaffAskForItem);

        // The bubble and sound last 3.8 seconds before the search is reported.
        yield return new WaitForSeconds(3.8f);
        
        Singleton.Get<AudioService>().StopLoop(AudioId.StaffAskForItem);
        askForItemContainer.gameObject.SetActive(false);
        _state = State.SearchStarted;
        // The room controller listens to onSearchStarted and forwards it to the view, which passes
        // it to the mediator.
        onSearchStarted();
        StartIdle();
    }
}
