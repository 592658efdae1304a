/*
 * Lets the player choose a captain from their roles. OnFormShow initialises the role icons and
 * captain buttons and caches the parent UIRoleForm. A captain button sends the chosen role's
 * occupation to the server while touch is disabled. On code 0, CaptainServerBack updates the
 * player data and PlayerController, redraws the icons, shows a tip and rebuilds the parent form.
 * selectRole and selectIndex carry the choice from the click to the callback.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs.RoleBar;
using Assets.Scripts.Core.Data;
using LitJson;
using UnityEngine.Events;
using Assets.Scripts.Core.Player;
using Assets.Scripts.UI.Tips;

namespace Assets.Scripts.UI.Forms.Role
{
    public class UILeaderForm : BaseForm
    {
        [SerializeField]
        private RoleIcon[] _roleIcons;

        [SerializeField]
        private GameObject[] _captainBtn;

        private RoleData selectRole;
        private int selectIndex;
        private UIRoleForm _parentForm;
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            InitRoleIcons();
            InitCaptainBtn();
            if(_parentForm == null)
            {
                _parentForm = (UIRoleForm)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIRoleForm);
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
            }
        }

        private void InitCaptainBtn()
        {
            var roleDatas = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.RolesData;
            // Button i-1 belongs to role i, so role 0 has no button; with 3 roles, buttons 0 and 1
            // are shown.
            for (int i = 1; i < roleDatas.Count; i++)
            {
                _captainBtn[i - 1].SetActive(true);
            }
            // The remaining buttons are hidden: with 3 roles and 4 buttons, i runs from 3 to 4 and
            // hides buttons 2 and 3.
            for (int i = roleDatas.Count; i <= _captainBtn.Length; i++)
            {
                _captainBtn[i - 1].SetActive(false);
            }
        }

        private void InitRoleIcons()
        {
            for (int i = 0; i < _roleIcons.Length; i++)
            {
                _roleIcons[i].Init(i);
            }
        }

        public void CaptainBtnOnClick(int index)
        {
            selectIndex = index;
            selectRole = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.RolesData[index];
            // Input stays blocked until CaptainServerBack runs, so a second click cannot replace
            // selectRole while the request is pending.
            DisableFormTouch();
            ConnectServer.Instance.GetCaptain((int)selectRole.RoleOccupation, CaptainServerBack);
        }

        private void CaptainServerBack(int code, JsonData data)
        {
            // Touch is re-enabled for every code; failures are only logged.
            EnableFormTouch();
            switch (code)
            {
                case 0:
                    {
                        MonoBehaviourSingleton<DataManager>.Instance.PlayerData.SetCaptain(selectRole.RoleOccupation);
                        MonoBehaviourSingleton<PlayerController>.Instance.SetCaptain(selectIndex);
                        InitRoleIcons();
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(string.Format(GameConst.StringSetCaptainSuccess, RoleClassConfig.Get((int)selectRole.RoleOccupation).Name), true);
                        // Passing true makes the parent refresh the select bar's role icons before
                        // rebuilding the view.
                        _parentForm.ResetFormShow(true);
                    }
                    break;
                default:
                    Debug.LogError("Set captain error,code = " + code);
                    break;
            }
        }
    }
}
