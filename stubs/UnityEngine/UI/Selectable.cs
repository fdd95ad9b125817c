/* Stand-in for the Unity engine (UnityEngine.UI): Selectable, Button (onClick), Toggle (isOn, onValueChanged) and
   Dropdown (value) as plain holders; a pointer click (EngineHost.Tap) clicks a Button or flips a Toggle. */
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour { }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool _isOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        // Setting a different value raises onValueChanged, as a click on the toggle does.
        public bool isOn
        {
            get => _isOn;
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }

        public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled) isOn = !isOn; }
    }

    public class Dropdown : Selectable
    {
        public int value { get; set; }
    }
}
