/*
 * Handles a placed prank item. When it is enabled, it plays a placement sound and accepts touches.
 * A touch asks the idle character to walk to the item. When an object carrying
 * PrankGuyCharacterCollider enters it, through a trigger or through a solid collision, the item
 * makes that character react, plays "hit" and then "action", and hides its container.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using Animation = UnityEngine.Animation;

[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class PrankGuyItemController : MonoBehaviour
{
    private const int SPINE_DEFAULT_TRACK = 0;

    #region Inspector Variables
    
    public SkeletonAnimation skeletonAnimation;
    public GameObject container;
    public IdleCharacterController idleCharacterController;
    public AudioId prankTriggerSound;
    public AudioId prankPlaceSound;

    #endregion Inspector Variables
    
    #region Internal Variables

    /// <summary>
    /// Set true each time the component is enabled and cleared by the move callback, so a touch
    /// after that callback fires does nothing.
    /// </summary>
    private bool _touchEnabled;

    #endregion Internal Variables
    
    #region Public Methods

    public void OnTouch()
    {
        if (_touchEnabled)
        {
            Debug.Log($"[{GetType().Name}::{nameof(OnTouch)}] Calling staff to prank");
            // Passes the item's position and a callback that turns off further touches.
            idleCharacterController.MoveIfAcceptingInput(transform.position, () => _touchEnabled = false);
        }        
    }

    #endregion Public Methods
    
    #region Core Methods

    private void OnEnable()
    {
        _touchEnabled = true;
        // Plays on every enable, so re-enabling the object replays the placement sound.
        Singleton.Get<AudioService>().PlayEffect(prankPlaceSound);
    }

    /// <summary>
    /// Trigger and solid collisions both route to OnCollision, so the item works whichever way its
    /// BoxCollider2D is configured.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        PrankGuyCharacterCollider character = other.GetComponent<PrankGuyCharacterCollider>();
        
        if (character != null)
        {
            OnCollision(character);
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        PrankGuyCharacterCollider character = col.gameObject.GetComponent<PrankGuyCharacterCollider>();
        
        if (character != null)
        {
            OnCollision(character);
        }
    }

    private void OnCollision(PrankGuyCharacterCollider character)
    {
        Debug.Log($"[{GetType().Name}::{nameof(OnCollision)}] Triggering prank guy item");

        character.ReactToItem();
        
        Singleton.Get<AudioService>().PlayEffect(prankTriggerSound);
        skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "hit", false);
        // Queued right after "hit" with no delay. Its completion hides the container.
        skeletonAnimation.state.AddAnimation(SPINE_DEFAULT_TRACK, "action", false, 0.0f).Complete += OnActionComplete;
    }

    private void OnActionComplete(TrackEntry trackEntry)
    {
        container.SetActive(false);
    }
    
    #endregion Core Methods
}
