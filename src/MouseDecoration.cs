/*
 * Occasionally shows a mouse Spine animation once per object lifetime. In Start it decides by
 * chance whether to run at all. If it does, it waits a random delay, then plays "appear" followed
 * by a random selection of extra animations and a closing "action".
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

public class MouseDecoration : MonoBehaviour
{
    #region Constants

    private const int PROBABILITY = 30;
    private const int APPEAR_MIN = 5;
    private const int APPEAR_MAX = 60;
    
    #endregion Constants
    
    #region Inspector Variables

    public SkeletonAnimation mouseAnimation;
    
    #endregion Inspector Variables
    
    #region Core Methods

    private void Start()
    {
        // Range(0, 100) yields 0–99, so values 0–29 pass, giving a 30% chance.
        if (Random.Range(0, 100) < PROBABILITY)
        {
            StartCoroutine(ShowAnimation());
        }
    }

    private IEnumerator ShowAnimation()
    {
        // Both bounds are ints, so the integer overload is used: a whole-second delay from 5 to
        // 59.
        yield return new WaitForSeconds(Random.Range(APPEAR_MIN, APPEAR_MAX));
        
        mouseAnimation.state.SetAnimation(0, "appear", false);
        
        // Each of the three middle animations is included independently with a coin flip.
        // AddAnimation with delay 0 queues each one after the previous entry on track 0.
        if (RandomUtils.TrueOrFalse())
        {
            mouseAnimation.state.AddAnimation(0, "wait", false, 0);
        }
        
        if (RandomUtils.TrueOrFalse())
        {
            mouseAnimation.state.AddAnimation(0, "idle", false, 0);
        }

        if (RandomUtils.TrueOrFalse())
        {
            mouseAnimation.state.AddAnimation(0, "blink", false, 0);
        }
        
        // Always queued last, so every sequence ends with "action".
        mouseAnimation.state.AddAnimation(0, "action", false, 0);
    }
    
    #endregion Core Methods
}
