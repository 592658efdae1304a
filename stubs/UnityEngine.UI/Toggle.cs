// Stand-in for UnityEngine.UI.Toggle (Unity UI): an on/off switch; each change of isOn (set by code or by a click on
// the active, interactable toggle, which flips it) invokes onValueChanged with the new value; one of a ToggleGroup turns
// the others off.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool _isOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group { get; set; }

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                if (value && group != null) group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActiveAndInteractable() && !(isOn && group != null && !group.allowSwitchOff)) isOn = !isOn;
        }
    }
}
