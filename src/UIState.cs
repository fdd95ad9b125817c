/*
 * Tracks shared UI state. A popup count raises onPopupStatusChanged on every add or remove, and
 * back-button callbacks keyed by id form a stack that pops newest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIState {
	public event Action onPopupStatusChanged = () => {};

	public Action continueAction;
	public string currentScene;

	public bool popupActive { get {
		return this._amountActivePopups > 0;
	} }

	List<KeyValuePair<string, Action>> _backButtonActions = new List<KeyValuePair<string, Action>>();
	int _amountActivePopups = 0;

	public void AddActivePopup () {
		this._amountActivePopups += 1;
		this.onPopupStatusChanged();
		Debug.LogFormat("[UIState::AddActivePopup] Added active popup amountActivePopups={0}", this._amountActivePopups);
	}

	public void RemoveActivePopup () {
		this._amountActivePopups -= 1;
		// Clamps at zero so an extra remove keeps popupActive false, e.g. 0 becomes -1 and then 0.
		this._amountActivePopups = Math.Max(0, this._amountActivePopups);
		this.onPopupStatusChanged();
		Debug.LogFormat("[UIState::RemoveActivePopup] Removed active popup amountActivePopups={0}", this._amountActivePopups);
	}

	public void AddBackButtonAction (string id, Action callback) {
		this._backButtonActions.Add(new KeyValuePair<string, Action>(id, callback));
	}

	public void RemoveBackButtonAction (string id) {
		// Matches are collected first and removed afterward. Every entry with this id goes, not
		// only the newest.
		List<KeyValuePair<string, Action>> matchingActions = this._backButtonActions.FindAll(obj => obj.Key == id);
		foreach (KeyValuePair<string, Action> action in matchingActions) {
			this._backButtonActions.Remove(action);
		}
	}

	public Action PopBackButtonAction () {
		// On an empty stack an empty action comes back, so callers can invoke the result without a
		// null check.
		Action action = () => {};

		if (this._backButtonActions.Count > 0) {
			action = this._backButtonActions[this._backButtonActions.Count - 1].Value;
			this._backButtonActions.RemoveAt(this._backButtonActions.Count - 1);
		}

		return action;
	}

}
