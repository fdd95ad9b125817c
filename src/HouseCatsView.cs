/*
 * Hides every cat in Awake and raises onStart in Start so the mediator can decide what to show. On
 * request it reveals one randomly chosen cat with a given skin.
 */
using System;
using strange.extensions.mediation.impl;
using UnityEngine;

public class HouseCatsView : View
{
    public CatController[] cats;

    /// <summary>
    /// Starts with an empty handler so raising it needs no null check.
    /// </summary>
    public event Action onStart = () => {};

    protected override void Awake()
    {
        base.Awake();

        foreach (var cat in cats)
        {
            cat.gameObject.SetActive(false);
        }
    }

    protected override void Start()
    {
        base.Start();
        onStart();
    }

    public void ActivateCatWithSkin(string skinId)
    {
        // The int overload excludes the upper bound, so the index runs from 0 to Length-1. With an
        // empty array the loop does not run.
        int randomIndex = UnityEngine.Random.Range(0, cats.Length);
        for (int i = 0; i < cats.Length; i++)
        {
            var cat = cats[i];
            cat.gameObject.SetActive(i == randomIndex);

            if (i == randomIndex)
            {
                cat.SetSkin(skinId);
                cat.SetIdleState(CatController.IdleState.Move);
            }
        }
    }
}
