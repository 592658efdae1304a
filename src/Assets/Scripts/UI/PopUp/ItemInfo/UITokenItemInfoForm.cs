/*
 * Shows the name and description of a token item in a simple popup. Any button click closes it.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.ItemInfo
{
    public class UITokenItemInfoForm : BaseFormWithPureItemIcon
    {
        [SerializeField]
        private Text _discribeText;

        [SerializeField]
        private Text _nameText;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // Expects a TokenItem in the first parameter, because its fields fill both texts.
            TokenItem token = param[0] as TokenItem;
            SetItem(token);
            _discribeText.text = token.Discribe;
            _nameText.text = token.ItemName;
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            // Every click closes the form, whatever the button's name.
            CloseForm();
        }
    }
}
