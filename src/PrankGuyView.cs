/*
 * Runs a timed loop that, at random, has one of several prank characters appear and then leave.
 * Setup skins every controller, subscribes to their item events and starts RunPranks. Each cycle
 * waits 8–12 seconds, starts one random controller lurking, waits 6–9 seconds and stops it. The
 * loop ends once any character places an item or SetPranksActive(false) is called.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;
using Random = UnityEngine.Random;

public class PrankGuyView : View
{
    #region Inspector Variables

    public PrankGuyCharacterController[] controllers;

    #endregion Inspector Variables

    #region Delegates

    public event System.Action onStart = delegate {  };
    
    #endregion Delegates
    
    #region Internal Variables
    
    private bool _pranksActive;

    #endregion Internal Variables

    #region Core Methods
    
    protected override void Start()
    {
        base.Start();
        onStart();
    }

    #endregion Core Methods
    
    #region Public Methods

    public void Setup(CharacterSkinData skinData)
    {
        // With no controllers there is nothing to pick in RunPranks, so neither skins nor the loop
        // are set up.
        if (controllers.Length == 0)
        {
            return;
        }
        
        foreach (var controller in controllers)
        {
            controller.SetSkin(skinData);
            // Subscribes to every controller, so an item placed by any one of them ends all
            // pranks.
            controller.onPlacingItem += OnPlacingItem;
        }
        
        _pranksActive = true;
        StartCoroutine(RunPranks());
    }

    private IEnumerator RunPranks()
    {
        // _pranksActive is only read here. Clearing it mid-cycle lets the current cycle finish,
        // including a pending StartLurking and StopLurking.
        while (_pranksActive)
        {
            float waitingTime = Random.Range(8.0f, 12.0f);
            yield return new WaitForSeconds(waitingTime);

            // The int overload excludes the upper bound, giving a valid index from 0 to Length-1.
            int index = Random.Range(0, controllers.Length);

            controllers[index].StartLurking();

            float lurkingTime = Random.Range(6.0f, 9.0f);
            yield return new WaitForSeconds(lurkingTime);
            
            controllers[index].StopLurking();
        }
    }

    private void OnPlacingItem()
    {
        // Once one item has been placed, no more pranks start, and every controller is
        // unsubscribed so later events are ignored.
        _pranksActive = false;
        
        foreach (var controller in controllers)
        {
            controller.onPlacingItem -= OnPlacingItem;        
        }
    }
    
    public void SetPranksActive(bool active)
    {
        _pranksActive = active;
    }
    
    #endregion Public Methods
}
