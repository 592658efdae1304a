// Stand-in for UnityEngine.UI.ToggleGroup (Unity UI): of the toggles in the group one at most is on; a click does not
// switch the one that is on off (unless allowSwitchOff). A prefab links its toggles to their group; here the toggles
// under the group that have none join it when it wakes.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        private readonly List<Toggle> _toggles = new List<Toggle>();

        private void Awake()
        {
            foreach (var toggle in GetComponentsInChildren<Toggle>(true))
            {
                if (toggle.group != null) continue;
                toggle.group = this;
                _toggles.Add(toggle);
            }
        }

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (var toggle in _toggles) if (toggle != on) toggle.isOn = false;
        }
    }
}
