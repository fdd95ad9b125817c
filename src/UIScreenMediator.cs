/*
 * Tracks a UI screen's visibility as a small state machine and drives its view from global
 * dispatcher events. A show or hide event carries a list of screen ids. Each registered mediator
 * checks that its own screenId is listed and that its current state allows the move. It then sets
 * Showing or Hiding and calls the view. The view reports completion through onShown and onHidden.
 * These move the state to Shown or Hidden only if no opposite request came in meanwhile, and input
 * is accepted only in Shown.
 */
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

public class UIScreenMediator : EventMediator
{
    public enum State
    {
        None,
        Showing,
        Shown,
        Hiding,
        Hidden
    }

    protected State _state = State.None;
    /// <summary>
    /// None is in both allowed lists, so a fresh screen can be shown or hidden. Showing is absent
    /// from the show list and Hiding from the hide list, so a repeated request during a transition
    /// is ignored rather than restarting it.
    /// </summary>
    private static readonly List<State> _canShowState = new List<State>{State.None, State.Hiding, State.Hidden};
    private static readonly List<State> _canHideState = new List<State>{State.None, State.Showing, State.Shown};
    private static readonly List<State> _transitionState = new List<State>{State.Showing, State.Hiding};
    private static readonly List<State> _acceptingInputStates = new List<State>{State.Shown};

    [Inject]
    public virtual UIScreenView uiScreenView { get; set; }

    protected virtual UIScreenView view
    {
        get { return uiScreenView; }
    }
    
    /// <summary>
    /// The base returns None, so subclasses override it to be addressed. A payload listing None
    /// would match every mediator that does not override it.
    /// </summary>
    public virtual UIScreenId screenId { get { return UIScreenId.None; } }
    
    public virtual bool acceptingInput { get { return _acceptingInputStates.Contains(_state); } }


    public override void OnRegister()
    {
        base.OnRegister();
        // These four subscriptions are undone in OnDestroy. Adding one here means removing it
        // there too, or a destroyed mediator stays attached to the dispatcher.
        view.onShown += OnShown;
        view.onHidden += OnHidden;
        dispatcher.AddListener(UIEventId.UI_SCREENS_SHOW, OnUIScreensShow);
        dispatcher.AddListener(UIEventId.UI_SCREENS_HIDE, OnUIScreensHide);
    }

    protected virtual void OnDestroy()
    {
        view.onShown -= OnShown;
        view.onHidden -= OnHidden;
        dispatcher.RemoveListener(UIEventId.UI_SCREENS_SHOW, OnUIScreensShow);
        dispatcher.RemoveListener(UIEventId.UI_SCREENS_HIDE, OnUIScreensHide);
    }

    private void OnUIScreensShow(IEvent payload)
    {
        WithIdsDo(payload, ids =>
        {
            if (ids.Contains(screenId) && _canShowState.Contains(_state))
                Show();
        });
    }

    protected virtual void Show()
    {
        Debug.LogFormat("[UIScreenMediator::OnUIScreensShow] Showing screen with id={0}", screenId);
        // Reversing during a transition, such as Show while Hiding, first cancels the running
        // hide. If the view still raises onHidden later, OnHidden ignores it because the state is
        // already Showing.
        if (_transitionState.Contains(_state))
            view.CancelCurrentTransition();
        _state = State.Showing;
        view.Show();
    }

    private void OnUIScreensHide(IEvent payload)
    {
        WithIdsDo(payload, ids =>
        {
            if (ids.Contains(screenId) && _canHideState.Contains(_state))
                Hide();
        });
    }
    
    protected virtual void Hide()
    {
        Debug.LogFormat("[UIScreenMediator::OnUIScreensShow] Hiding screen with id={0}", screenId);
        if (_transitionState.Contains(_state))
            view.CancelCurrentTransition();
        _state = State.Hiding;
        view.Hide();
    }

    /// <summary>
    /// Data that is not a List&lt;UIScreenId&gt; makes the cast throw, so it is logged and dropped.
    /// Null data passes the cast and is skipped by the null check.
    /// </summary>
    private void WithIdsDo(IEvent payload, Action<List<UIScreenId>> callback)
    {
        List<UIScreenId> ids = null;
        try {
            ids = (List<UIScreenId>)payload.data;
        }
        catch (Exception) {
            Debug.LogError("[UIScreenMediator::WithIdsDo] Failed to parse ids");
        }

        if (ids != null)
            callback(ids);
    }

    protected virtual void OnShown()
    {
        // The state check drops stale completions, such as an onShown that arrives after a Hide
        // has already set Hiding.
        if (_state == State.Showing)
            _state = State.Shown;
    }

    protected virtual void OnHidden()
    {
        if (_state == State.Hiding)
            _state = State.Hidden;
    }
}
