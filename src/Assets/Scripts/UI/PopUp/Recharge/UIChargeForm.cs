/*
 * Declares the charge form type, adding nothing to what BaseForm provides.
 */
using Assets.Scripts;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.Recharge {
    public class UIChargeForm : BaseForm {
    }
}
