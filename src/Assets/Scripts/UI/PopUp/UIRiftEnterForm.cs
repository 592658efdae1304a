/*
 * Entry list of rift types. Each bar is first set up from DungeonConfig with default values, then
 * refreshed from the server's rift red-dot reply. Clicking a bar checks the required VIP level or
 * player level. It then either opens the tower or VIP form directly, or requests that rift's quest
 * list and opens the equipment or type form with (type, json). Passing a RiftType on show skips
 * the click and enters that rift at once, and hiding the form clears the rift red dot.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.PopUp.Rift;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Tips;

namespace Assets.Scripts.UI.PopUp
{
    /// <summary>
    /// Function:       Rift Enter Form
    /// </summary>
    public class UIRiftEnterForm : BaseFormWithHelp
    {

        DungeonConfig dungeonConfig;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private RiftItemBar[] riftItemBars;

        [HideInInspector]
        public RiftType currentRiftType;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // Bars get their listeners and default state before the red-dot request and any direct
            // entry.
            InitUI();

            ConnectServer.Instance.GetRiftRedDotInFo(RiftRedInfoBack);
            // An optional first param names a rift to enter straight away.
            if (param != null && param.Length > 0)
            {
                RiftType type = (RiftType)param[0];
                EnterRiftByType(type);
            }

        }


        private void RiftRedInfoBack(int code, JsonData jsonData)
        {
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }

            RefreshUI(jsonData);
        }


        public override void OnFormHide()
        {
            base.OnFormHide();
            RedTipControl.Instance.SetServerRedDotDirty(RedDotType.RiftRed, 0);
        }

        public override void OnFormCover()
        {
            base.OnFormCover();
            CheckScroll(false);
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            _scrollRect.enabled = true;
            ConnectServer.Instance.GetRiftRedDotInFo(RiftRedInfoBack);
        }

        private void RefreshUI(JsonData jsonData)
        {
            if (jsonData != null)
            {
                for (int i = 0; i < jsonData.Count; i++)
                {
                    // Bar i is paired with DungeonConfig id i + 1, so bars must follow config
                    // order.
                    dungeonConfig = DungeonConfig.Get(i + 1);
                    bool open = jsonData.Count > i;
                    riftItemBars[i].InitRiftBar(dungeonConfig.Level, dungeonConfig.Vip, open ? (int)jsonData[i] : 1);
                }
            }
            else
            {
                // Without server data, every config entry is shown with 0 as its third value.
                for (int i = 0; i < DungeonConfig.GetKeys().Length; i++)
                {
                    dungeonConfig = DungeonConfig.Get(i + 1);
                    riftItemBars[i].InitRiftBar(dungeonConfig.Level, dungeonConfig.Vip, 0);
                }
            }
        }


        private void InitUI()
        {
            RefreshUI(null);
            for (int i = 0; i < riftItemBars.Length; i++)
            {
                // Copied to a per-iteration local so each click handler keeps its own bar.
                RiftItemBar riftItem = riftItemBars[i];
                riftItemBars[i].GetComponent<EventTriggerListener>().enabled = false;
                Button button = riftItemBars[i].GetComponent<Button>();
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    ChekRiftEnter(riftItem);

                });
            }
            CheckScroll(true);
        }

        /// <summary>
        /// Check the levels to decide whether to enter the dungeon.
        /// </summary>
        /// <param name="riftItem"></param>
        private void ChekRiftEnter(RiftItemBar riftItem)
        {
            // VIP bars are gated by VIP level, and a shortfall opens the VIP stage form; other
            // bars are gated by player level.
            if (riftItem.riftTye == RiftType.VipRift)
            {
                if (riftItem._opnenLevel <= DataManager.Instance.PlayerData.PlayerVip)
                {
                    EnterRift(riftItem);

                }
                else
                {
                    ShowForm(UIFormId.UIRiftVipStageForm);

                }
            }
            else
            {
                if (riftItem._opnenLevel <= DataManager.Instance.PlayerData.PlayerLevel)
                {
                    // The tower opens its own form with no quest-list request.
                    if (riftItem.riftTye == RiftType.Tower)
                    {
                        ShowForm(UIFormId.UITowerForm);
                    }
                    else
                    {
                        EnterRift(riftItem);
                    }

                }
                else
                {
                    TipControl.Instance.Tip_One(GameConst.StringLvNotEnough, false);

                }
            }
        }

		/// <summary>
        /// EnterRift
        /// </summary>
        /// <param name="riftItem"></param>
        private void EnterRift(RiftItemBar riftItem)
        {
            DisableFormTouch();
            // Stored so RiftBack knows which form to open when the reply arrives.
            currentRiftType = riftItem.riftTye;
            ConnectServer.Instance.GetQuestList(currentRiftType, RiftBack);
        }

        public void EnterRiftByType(RiftType riftTye)
        {
            DisableFormTouch();
            currentRiftType = riftTye;
            ConnectServer.Instance.GetQuestList(riftTye, RiftBack);
        }

        private void CheckScroll(bool open)
        {
            _scrollRect.enabled = open;
            // Scrolling is reset to the top each time it is toggled.
            _scrollRect.verticalNormalizedPosition = 1;
        }



        private void RiftBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError("Error:" + code);
                TipControl.Instance.Tip_One(GameConst.StringFailEnterRift, true);
                return;
            }
            // The equipment rift has its own list form; all other types share the type form. Both
            // receive (type, json), which matches their OnFormShow check.
            if (currentRiftType != RiftType.EquipRift)
            {
                ShowForm(UIFormId.UIRiftTypeForm, currentRiftType, jsonData);
            }
            else
            {
                ShowForm(UIFormId.UIRiftEquipForm, currentRiftType, jsonData);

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
                case "Tower":
                    ShowForm(UIFormId.UITowerForm);
                    break;
            }
        }
    }
}
