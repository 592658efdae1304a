/*
 * When its Toggle turns on, tells the UIPvPForm found among its parents at Awake to switch to this
 * tab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PvP
{
    /// <summary>
    /// PK界面的页签开关：打开时切换到它的页签
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class PvPToggle : MonoBehaviour
    {
        [SerializeField]
        private PvPTap _tap;

        private void Awake()
        {
            var pvpForm = GetComponentInParent<UIPvPForm>();
            GetComponent<Toggle>().onValueChanged.AddListener(isOn =>
            {
                // Turning off is ignored, so within a group only the toggle being turned on
                // reports.
                if (isOn)
                {
                    pvpForm.OnTabChange(_tap);
                }
            });
        }
    }
}
