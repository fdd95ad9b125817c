/*
 * Toggles a water tap's looping Spine animation between "idle" and "on". The starting state is
 * random, and each touch moves to the next state.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class WatertapDecoration : MonoBehaviour
{
    #region Inspector Variables
    
    public SkeletonAnimation waterAnimation;

    #endregion Inspector Variables
    
    #region Private Variables
    
    private int index;
    private List<string> states = new List<string>() { "idle", "on" };

    #endregion Internal Variables
    
    #region Core Methods

    private void Start()
    {
        // Range(0, Count) yields 0 or 1, so either state can be the starting one.
        index = UnityEngine.Random.Range(0, states.Count);
        waterAnimation.state.SetAnimation(0, states[index], true);
    }
    
    #endregion Core Methods
    
    #region Public Methods

    public void OnTouch()
    {
        index++;
        // Wraps the index. From 1 ("on"), a touch gives 2 % 2 = 0, which is "idle".
        index = index % states.Count;
        waterAnimation.state.SetAnimation(0, states[index], true);
    }
    
    #endregion Public Methods
}
