/*
 * Drives a character through a state cycle while it asks the player for a hidden-object item.
 * AskForItem parks the item in itemContainer, starts the wave and a randomly spaced attention
 * sound, and enters GetAttention. A tap then moves to AskForItem, where a coroutine shows the
 * request with looping audio for four seconds before setting SearchStarted. Clear may run in any
 * state and undoes what that state left running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CharacterItemAskerController : ItemAskerController
{
    public GameObject              itemContainer;
    public GameObject              askForItemContainer;
    public CharacterSpineController       spineCharacterController;
    public IdleCharacterController idleCharacterController;

    private State _state;

    private void Awake()
    {
        _state = State.Inactive;
        askForItemContainer.gameObject.SetActive(false);
    }

    public override void AskForItem(HiddenObjectItem item)
    {
        Debug.LogFormat("[CharacterItemAskerController::AskForItem] Getting attention item={0}", item.gameObject.name);
        idleCharacterController.StopIdleAnimation(true);
        spineCharacterController.SetState(CharacterSpineController.State.Wave, CharacterSpineController.Direction.Left);
        // Reparenting lets Clear destroy the item along with the container's other children.
        item.transform.SetParent(itemContainer.transform);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        item.SetSortingLayer(SORTING_LAYER_OVERLAY, 100);
        _state = State.GetAttention;

        // only when gaining the attention
        StartCoroutine(GettingAttentionAudio());
    }

    private IEnumerator GettingAttentionAudio()
    {
        while (_state == State.GetAttention)
        {
            // The next effect follows 3 to 5 seconds later, and a state change ends the loop only
            // after the current wait finishes.
            float delay = Random.Range(3f, 5f);
            Singleton.Get<AudioService>().PlayEffect(AudioId.StaffGettingAttention);
            yield return new WaitForSeconds(delay);
        }
    }

    public override void Clear()
    {
        if (_state == State.AskForItem)
        {
            // Stops AskAnimation before it reaches SearchStarted, so its closing steps are
            // repeated here.
            StopAllCoroutines();
            askForItemContainer.gameObject.SetActive(false);
            Singleton.Get<AudioService>().StopLoop(AudioId.StaffAskForItem);
        }
        // From SearchStarted, AskAnimation has already resumed idle.
        if (_state == State.AskForItem || _state == State.GetAttention)
        {
            StopAllCoroutines();
            idleCharacterController.ResumeIdleAnimation();
        }
        _state = State.Inactive;
        foreach (Transform child in itemContainer.transform)
        {
            Destroy(child.gameObject);
        }
    }

    public void OnClick()
    {
        // Only GetAttention accepts taps, so repeated taps cannot restart the request.
        if(AcceptTouchInput())
        {
            StartSearch();
        }
    }

    private bool AcceptTouchInput()
    {
        return (_state == State.GetAttention);
    }

    private void StartSearch()
    {
        _state = State.AskForItem;
        StartCoroutine(AskAnimation());
    }

    private IEnumerator AskAnimation()
    {
        spineCharacterController.SetState(CharacterSpineController.State.Ask, CharacterSpineController.Direction.Left);
        askForItemContainer.gameObject.SetActive(true);

        Singleton.Get<AudioService>().PlayLoop(AudioId.StaffAskForItem);

        // Fires at the start of the four-second request, not at its end.
        onSearchStarted.Invoke();
        yield return new WaitForSeconds(4.0f);

        askForItemContainer.gameObject.SetActive(false);
        idleCharacterController.ResumeIdleAnimation();

        Singleton.Get<AudioService>().StopLoop(AudioId.StaffAskForItem);

        _state = State.SearchStarted;
    }
}
