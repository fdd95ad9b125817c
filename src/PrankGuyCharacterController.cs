/*
 * Drives a prank character through a small state machine using Spine animations on track 0.
 * SetSkin builds a combined skin from a region base and a uniform. StartLurking plays "appear" and
 * then loops random idle animations. StopLurking plays "disappear" and hides the container. A
 * touch while appearing or lurking switches to "drop": it raises onPlacingItem at once, shows
 * itemsContainer when the Spine "drop" event fires and hides the character when the animation
 * completes. Each completion handler checks _state, so a callback from an interrupted animation
 * does nothing.
 */
using System.Collections;
using Spine;
using UnityEngine;
using Spine.Unity;
using Animation = Spine.Animation;

public class PrankGuyCharacterController : MonoBehaviour
{
    private const int SPINE_DEFAULT_TRACK = 0;

    private enum State
    {
        None,
        Hidden,
        Appearing,
        Lurking,
        PlacingItem,
        Disappearing
    }

    #region Inspector Variables

    public SkeletonAnimation skeletonAnimation;
    public GameObject container;
    public GameObject itemsContainer;

    #endregion Inspector Variables
    
    #region Events

    public event System.Action onPlacingItem = delegate { };
    
    #endregion Events
    
    #region Internal Variables
    
    /// <summary>
    /// Defaults to None until StartLurking runs. Every callback compares against it to ignore stale
    /// animation events.
    /// </summary>
    private State _state;
    
    #endregion Internal Variables
    
    #region Public Methods

    public void SetSkin(CharacterSkinData data)
    {
        // Re-initialises the skeleton before skins are looked up and applied.
        skeletonAnimation.Initialize(true);
        Skin baseSkin = skeletonAnimation.skeleton.data.FindSkin(GetBaseSkin(data.region));
        // Building a fresh Skin keeps the skins in the skeleton data untouched while the base and
        // uniform are merged.
        Skin skin = new Skin(baseSkin.Name);
        MergeSkins(baseSkin, skin);
        
        Skin uniformSkin = skeletonAnimation.skeleton.data.FindSkin(GetUniformSkinId(data.uniform));
        // Merged second, so uniform attachments replace base attachments that share the same key.
        MergeSkins(uniformSkin, skin);
        
        skeletonAnimation.skeleton.SetSkin(skin);
    }
    
    private static void MergeSkins(Skin skin, Skin merged)
    {
        foreach(var pair in skin.Attachments)
        {
            // Assigning by key rather than adding means later merges overwrite instead of failing
            // on duplicates.
            merged.Attachments[pair.Key] = pair.Value;
        }
    }
    
    private string GetBaseSkin(LocalizationRegionId id)
    {
        switch (id)
        {
            case LocalizationRegionId.World: return "figure-prank1";
            case LocalizationRegionId.Asia: return "figure-prank2";
            default: return "figure-prank1";
        }
    }
    
    private string GetUniformSkinId(CharacterUniformId id)
    {
        switch (id)
        {
            // None falls through to Uniform1, so every id resolves to a skin name.
            case CharacterUniformId.None: 
            case CharacterUniformId.Uniform1: return "uniform1";
            case CharacterUniformId.Uniform2: return "uniform2";
            case CharacterUniformId.Uniform3: return "uniform3";
            default:
                return "uniform1";
        }
    }

    public void StartLurking()
    {
        Debug.Log($"[{GetType().Name}::{nameof(StartLurking)}] Start lurking");
        _state = State.Appearing;
        container.SetActive(true);
        // The completion handler is attached to this track entry, so it fires when "appear"
        // finishes.
        skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "appear", false).Complete += OnAppearComplete;
    }

    private void OnAppearComplete(TrackEntry trackEntry)
    {
        // If a touch moved the state to PlacingItem during "appear", this does nothing and lurking
        // never starts.
        if (_state == State.Appearing)
        {
            skeletonAnimation.state.Complete -= OnAppearComplete;
            _state = State.Lurking;
            StartCoroutine(Lurk());
        }
    }

    private IEnumerator Lurk()
    {
        // The loop ends at its next check once the state leaves Lurking, for example through a
        // touch or StopLurking.
        while (_state == State.Lurking)
        {
            // The int overload gives 0–2. The delay, 3–5 seconds, is drawn each pass, and the next
            // random animation replaces the current one.
            int random = Random.Range(0, 3);
            float delay = Random.Range(3.0f, 5.0f);
            
            switch (random)
            {
                case 0:
                    skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "blink", false);
                    break;
                case 1:
                    skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "idle", false);
                    break;
                case 2:
                default:
                    skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "stand", false);
                    break;
            }
            
            yield return new WaitForSeconds(delay);
        }
    }
    
    public void StopLurking()
    {
        // Has no effect while still Appearing, so a character stopped mid-appear stays visible.
        if (_state == State.Lurking)
        {
            Disappear();
        }
    }

    private void Disappear()
    {
        Debug.Log($"[{GetType().Name}::{nameof(Disappear)}] Disappearing");
        _state = State.Disappearing;
        skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "disappear", false).Complete +=OnDisappearComplete;
    }

    private void OnDisappearComplete(TrackEntry trackEntry)
    {
        if (_state == State.Disappearing)
        {
            skeletonAnimation.state.Complete -= OnDisappearComplete;
            _state = State.Hidden;
            container.SetActive(false);
        }
    }

    public void OnTouch()
    {
        // Touch is accepted both during "appear" and while lurking. Changing _state also ends the
        // Lurk loop.
        if (_state == State.Appearing || _state == State.Lurking)
        {
            Debug.Log($"[{GetType().Name}::{nameof(OnTouch)}] Placing item");
            _state = State.PlacingItem;
            skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "drop", false).Complete += OnPlacingItemComplete;
            // Both handlers are attached before onPlacingItem is raised, so listeners run while
            // the drop is already under way.
            skeletonAnimation.state.Event += OnPlacingItem;
            onPlacingItem();
        }
    }

    private void OnPlacingItem(TrackEntry trackEntry, Spine.Event e)
    {
        // Shows the items only when the Spine event named "drop" fires during the drop animation.
        // Other events are ignored.
        if (_state == State.PlacingItem && e.Data.Name == "drop")
        {
            skeletonAnimation.state.Event -= OnPlacingItem;
            itemsContainer.SetActive(true);
        }
    }

    private void OnPlacingItemComplete(TrackEntry trackEntry)
    {
        // Ends in Hidden with the container inactive, the same end state as a normal disappear.
        if (_state == State.PlacingItem)
        {
            skeletonAnimation.state.Complete -= OnPlacingItemComplete;
            _state = State.Hidden;
            container.SetActive(false);
        }
    }
    
    #endregion Public Methods
}
