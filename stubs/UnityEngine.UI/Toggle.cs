// Stand-in for UnityEngine.UI.Toggle (Unity UI): an on/off switch; each change of isOn (set by code or by a click on
// the active, interactable toggle, which flips it) invokes onValueChanged with the new value. A toggle under an object
// holding a ToggleGroup belongs to that group (as the prefabs set it): turning it on turns the others off first, and the
// one on can't be switched off by a click unless the group allows it: as in Unity, such a click keeps it on and invokes
// onValueChanged(true) again.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool _isOn;

        public ToggleGroup group
        {
            get { return transform.parent != null ? transform.parent.GetComponent<ToggleGroup>() : null; }
        }

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                if (value && group != null)
                    foreach (var other in group.GetComponentsInChildren<Toggle>(true))
                        if (other != this && other.group == group) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActiveAndInteractable()) return;
            if (_isOn && group != null && !group.allowSwitchOff) onValueChanged.Invoke(true);
            else isOn = !isOn;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
    }
}
