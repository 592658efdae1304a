/*
 * Lists the equipment rift stages, three tiles (one per equipment type) for each level tier the
 * player has reached. The quest data either comes from the form that opened this one or is fetched
 * from the server. ShowEquipRift stores the pass list and the challenge and purchase counts in
 * PlayerData. It must load DungeonConfig 2 before RefreshData, which computes the cap.
 * InitStageItem then reuses or instantiates RiftStage tiles and wires their clicks. A click either
 * opens the group form or, when no challenges are left, offers a diamond purchase whose reply
 * updates PlayerData and the count text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Data;
using LitJson;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Event;
using DG.Tweening;

namespace Assets.Scripts.UI.PopUp.Rift
{
    public class UIRiftEquipForm : BaseFormWithHelp
    {
        #region Inspector

        [SpaceAttribute(10)]
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private GridLayoutGroup group;
        [SerializeField]
        private RectTransform _stageParent;
        [SerializeField]
        private RiftStage _riftStageItem;

        [SerializeField]
        private Text _challengeTimes;
        #endregion
        private RiftType riftType = RiftType.EquipRift;

        private int maxChallengeTimes;

        private int currentChallengeTimes;

        private JsonData jsonData;

        private DungeonConfig dungeonConfig;

        private VipConfig vipConfig;
        private DungeonEquipmentConfig dungeonEquipmentConfig;

        /// <summary>
        /// Tile pool; element 0 is the scene template itself, added in Init.
        /// </summary>
        private List<RiftStage> _riftStageItems = new List<RiftStage>();

        /// <summary>
        /// Passed equipment dungeon ids; set to an empty array rather than null when the server
        /// sends none.
        /// </summary>
        private int[] _passDungeonsId;

        private int currentRebornMaxLevelId;

        /// <summary>
        /// Highest level tier shown, set by GetRiftStages.
        /// </summary>
        private int maxStageLevelId;

        GameMode riftGameMode = GameMode.EquipDungeon;

        /// <summary>
        /// Player level snapshot taken in RefreshData; GetRiftStages clamps it before use.
        /// </summary>
        private int PlayerLevelMute;

        private PlayerServerData playerData;

        /// <summary>
        /// The position of the scroll bar
        /// </summary>
        private float scrollValue;

        RebornConfig rebornConfig;


        #region OVERRIDE

        public override void Init()
        {
            base.Init();
            _riftStageItems.Add(_riftStageItem);

        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // Two or more params means the enter form already fetched the quest list and passed
            // (type, json); otherwise this form requests it itself, with touch blocked until the
            // reply.
            if (param.Length > 1)
            {
                riftType = (RiftType)param[0];
                jsonData = (JsonData)param[1];
                ShowEquipRift(jsonData);
            }
            else
            {
                DisableFormTouch();
                ConnectServer.Instance.GetQuestList(RiftType.EquipRift, RiftBack);
            }
        }


        private void RiftBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            // A failed fetch closes the form instead of showing an empty list.
            if (code != 0)
            {
                CloseForm();
                Debug.LogError("Error:" + code);
                return;
            }
            ShowEquipRift(jsonData);
        }

        /// <summary>
        /// Quest reply layout: [0] holds the passed ids, [1] the remaining challenges and [2] the
        /// purchases made so far.
        /// </summary>
        private void ShowEquipRift(JsonData jsonData)
        {
            riftGameMode = GameMode.EquipDungeon;
            if (jsonData[0] != null)
            {
                _passDungeonsId = new int[jsonData[0].Count];
                for (int i = 0; i < _passDungeonsId.Length; i++)
                {
                    _passDungeonsId[i] = (int)jsonData[0][i];
                }
            }
            else
            {
                _passDungeonsId = new int[] { };
            }
            currentChallengeTimes = (int)jsonData[1];
            DataManager.Instance.PlayerData.SetDungeonTimes(currentChallengeTimes);
            DataManager.Instance.PlayerData.SetDungeonPurchase((int)jsonData[2]);

            // Must be assigned before RefreshData, which reads its Count as the base cap.
            dungeonConfig = DungeonConfig.Get(2);

            RefreshData();

            InitStageItem();

        }

        public void RefreshData()
        {
            PlayerLevelMute = DataManager.Instance.PlayerData.PlayerLevelMute;
            // Cap is the base Count plus DungeonTimeList[0] for VIP players; for example, 5 + 2
            // gives 7.
            maxChallengeTimes = dungeonConfig.Count;
            if (DataManager.Instance.PlayerData.PlayerVip > 0)
            {
                vipConfig = VipConfig.Get(DataManager.Instance.PlayerData.PlayerVip);
                maxChallengeTimes += vipConfig.DungeonTimeList[0];
            }
            currentChallengeTimes = DataManager.Instance.PlayerData.DungeonTimes;
            _challengeTimes.text = string.Format(GameConst.StringRiftStageCount, DataManager.Instance.PlayerData.DungeonTimes, maxChallengeTimes);

        }

        private void InitStageItem()
        {

            playerData = DataManager.Instance.PlayerData;

            int maxStageCount;

            List<int> stages = GetRiftStages();

            // Three tiles per tier, one per equipment type.
            maxStageCount = stages.Count * 3;
            int currentStageCount = _riftStageItems.Count;

            // Grows the pool up to the needed count; extra tiles from a larger earlier list are
            // hidden by the next loop.
            for (int i = currentStageCount; i < maxStageCount; i++)
            {
                _riftStageItems.Add(Instantiate(_riftStageItem, _stageParent));
            }

            for (int i = maxStageCount; i < currentStageCount; i++)
            {
                _riftStageItems[i].gameObject.SetActive(false);
            }

            int rebornLevel = GameConfig.RebornLevel / 10;
            int id, indexLevelIndex;
            for (int i = 0; i < maxStageCount; i++)
            {
                var item = _riftStageItems[i];
                item.gameObject.SetActive(true);
                // Tiers are walked from the end of the list, so the highest tier comes first. For
                // example, with tiers [1,2,3], i = 0 to 2 map to tier 3, and i = 4 maps to tier 2.
                indexLevelIndex = stages[stages.Count - 1 - i / 3];
                // Id layout is tier * 100 + 10 + type, so tier 3 with type 1 gives 311 and tier 2
                // with type 2 gives 212.
                id = indexLevelIndex * 100 + 10 + (i % 3 + 1);
                // Tiers at or below GameConfig.RebornLevel / 10 pass 0; higher tiers pass how far
                // above it they are, so with a cut of 10, tier 12 passes 2. Tiles are never locked
                // here.
                item.InitRiftEquipStage(id, (RiftEquipStageType)(i % 3 + 1), IsDungeonPass(id), false, indexLevelIndex <= rebornLevel ? 0 : indexLevelIndex - rebornLevel);
                InitStageClick(item);
            }

            // Content height allows at least six cells, so a short list still fills the view;
            // scrolling then resets to the top.
            _stageParent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(maxStageCount, 6) * (group.cellSize.y + group.spacing.y));
            _scrollRect.verticalNormalizedPosition = 1;
            CheckScroll(true);
        }

        private List<int> GetRiftStages()
        {
            List<int> _stages = new List<int>();
            // After rebirth, every tier from 1 to the reborn cut plus ReincarnationLevel is
            // listed.
            if (playerData.IsReincarnation == true)//转后
            {
                int rebornLevel = GameConfig.RebornLevel / 10;
                maxStageLevelId = rebornLevel + (int)playerData.ReincarnationLevel;
                for (int i = 1; i <= maxStageLevelId; i++)
                {
                    _stages.Add(i);
                }
            }
            else//转前
            {
                // Before rebirth, the level is capped at GameConfig.RebornLevel.
                PlayerLevelMute = PlayerLevelMute >= GameConfig.RebornLevel? GameConfig.RebornLevel: PlayerLevelMute;

                if (PlayerLevelMute >= 7)
                {
                    // A tier counts once its last digit reaches 7: level 27 gives 3 tiers, 25
                    // gives 2, and 7 gives 1. Below 7, the list stays empty.
                    maxStageLevelId = (PlayerLevelMute % 10 >= 7) ? PlayerLevelMute / 10 + 1 : PlayerLevelMute / 10;
                    for (int i = 1; i <= maxStageLevelId; i++)
                    {
                        _stages.Add(i);
                    }
                }
            }
            return _stages;
        }



        public override void OnFormCover()
        {
            base.OnFormCover();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // The scroll view is hidden while this form is hidden and restored on discover.
            CheckScroll(false);
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            CheckScroll(true);
            // Recalculates the count text, since a battle or purchase in another form may have
            // changed PlayerData.
            RefreshData();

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
        #endregion


        private void InitStageClick(RiftStage riftStage)
        {
            // The tile's trigger listener is turned off and old click handlers are removed, so a
            // reused tile runs only one CheckEnterRift.
            riftStage.GetComponent<EventTriggerListener>().enabled = false;
            Button button = riftStage.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
             {
                 CheckEnterRift(riftStage);
             });
        }




        private void CheckEnterRift(RiftStage riftStage)
        {
            if (!riftStage.isLock)
            {
                // The gate uses the live PlayerData count; the cached current and max values are
                // only passed on to the group form.
                if (DataManager.Instance.PlayerData.DungeonTimes > 0)
                {
                    ShowForm(UIFormId.UIRiftEquipGroup, riftStage, true, true, currentChallengeTimes, maxChallengeTimes, riftGameMode);
                }
                else
                {
                    ShowBuyTimes();
                }
            }
            else
            {
                TipControl.Instance.Tip_One(ErrorCode.TIP_LEVELNOTENOUGH, false);
            }
        }


        /// <summary>
        /// Show Buy Time Formula
        /// </summary>
        private void ShowBuyTimes()
        {
            // Cost rises by 5 diamonds per earlier purchase from a base of 15, so after 2
            // purchases it is 25.
            int diamonds = DataManager.Instance.PlayerData.DungeonPurchaseTimes * 5 + 15;
            UIManager.Instance.ShowForm(UIFormId.UIConfirmForm, string.Format(GameConst.StringRiftBuyTime, diamonds), GameConst.StringConfirm, GameConst.StringCancel, new Action(() =>
            {
                // Diamonds are checked on the client before sending; if there are too few, the
                // diamond source form opens instead.
                if (InventoryManager.Instance.IsTokenEnough((int)EnumToken.Diamond, (ulong)diamonds))
                {
                    ConnectServer.Instance.GetQuestPurchase(riftType, BuyTimesCallBack);
                    DisableFormTouch();
                }
                else
                {
                    UIManager.Instance.ShowForm(UIFormId.UIItemObtainForm, InventoryManager.Instance.GetTokenItem((int)EnumToken.Diamond));
                }
            }), null);
        }


        private void BuyTimesCallBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                Debug.LogError("Error:" + code);
                return;
            }

            // Both reply keys are optional: "y" carries [times, purchases] and "z" carries token
            // balances.
            if (jsonData.Keys.Contains("y"))
            {
                DataManager.Instance.PlayerData.SetDungeonTimes((int)jsonData["y"][0]);
                DataManager.Instance.PlayerData.SetDungeonPurchase((int)jsonData["y"][1]);
                currentChallengeTimes = DataManager.Instance.PlayerData.DungeonTimes;
            }
            if (jsonData.Keys.Contains("z"))
            {
                InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
            }

            RefreshData();
        }


        private bool IsDungeonPass(int dungeonId)
        {
            if (_passDungeonsId != null)
            {
                for (int i = _passDungeonsId.Length - 1; i >= 0; i--)
                {
                    if (_passDungeonsId[i] == dungeonId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Turns off both the ScrollRect component and its GameObject.
        /// </summary>
        private void CheckScroll(bool open)
        {
            _scrollRect.enabled = open;
            _scrollRect.gameObject.SetActive(open);
        }

    }
}
