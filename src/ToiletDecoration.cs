/*
 * Plays one of two fountain animations, chosen at random, along with a flush sound on each touch.
 */
using Spine.Unity;
using UnityEngine;

public class ToiletDecoration : MonoBehaviour
{
    #region Inspector Variables

    public SkeletonAnimation fountainAnimation;
    
    #endregion Inspector Variables
    
    #region Public Methods

    
    public void OnTouch()
    {
        // Each touch has an even chance of "blast" or "blast-duck". SetAnimation replaces whatever
        // is playing on track 0, so repeated touches restart the fountain.
        string animationName = !RandomUtils.TrueOrFalse() ? "blast-duck" : "blast";
        fountainAnimation.state.SetAnimation(0, animationName, false);
        
        Singleton.Get<AudioService>().PlayEffect(AudioId.ToiletFlushing);
    }
    
    #endregion Public Methods
}
