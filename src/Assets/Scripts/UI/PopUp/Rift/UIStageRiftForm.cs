/*
 * Stage detail popup for one rift stage: it shows the name, challenge counter, consumable count,
 * sweep buttons and a reward preview, and it enters or sweeps the stage through server requests.
 * OnFormShow needs six parameters in the order UIRiftTypeForm sends them, or it closes. Entering
 * and sweeping both require PlayerData.DungeonTimes above zero and enough of consumable item 1.
 * The item is deducted locally before the request, and touch is disabled until the callback.
 * RefreshSweepCount redraws the counters after a sweep or when the form is uncovered, and asks an
 * open UIRiftEquipForm to refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Tips;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Rift
{
    /// <summary>
    /// 尝魔之渊战斗界面
    /// </summary>
    public class UIStageRiftForm : BaseForm
    {
        #region Property
        [Space(10)]
        [SerializeField]
        public Transform RewardItemParent;

        [SerializeField]
        private RewardListBar _rewardListBar;

        //奖励
        private List<BaseItem> _reawardItems;

        [Space(5)]
        [SerializeField]
        private Text _riftTimeText;
        [SerializeField]
        private Text _stageNameText;

        [SerializeField]
        private GameObject _sweepGameObject;
        [SerializeField]
        private GameObject _sweepTipGameObject;
        [SerializeField]
        private GameObject _itemGameObject;
        [SerializeField]
        private Image _itemImage;
        [SerializeField]
        private Text _needItemText;
        [SerializeField]
        private Text _sweepNumText;
        #endregion

        #region Data
        private ConsumableItem _consumableItem;

        private int _sweepCount = 1;

        //是否可以扫荡
        private bool isCanSweep;
        private bool isNeedItem;

        private int currentTimes;
        private int maxChallengeTimes;

        RiftStage riftStage;

        private int[] rewardData;

        private GameMode riftGameMode;

        private UIRiftEquipForm uiRiftEquipForm;
        #endregion

        #region Mono

        public override void Init()
        {
            base.Init();
            // This is only the starting capacity; RefreshEquipRewardItem adds as many items as the
            // config lists.
            int count = 8;
            _reawardItems = new List<BaseItem>(count);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // Needs at least six parameters: stage, can sweep, needs item, current count, maximum
            // count and game mode.
            if (param != null && param.Length > 5)
            {
                riftStage = (RiftStage)param[0];
                isCanSweep = (bool)param[1];
                isNeedItem = (bool)param[2];
                currentTimes = (int)param[3];
                maxChallengeTimes = (int)param[4];
                riftGameMode = (GameMode)param[5];
                // 显示副本信息和奖励
                ShowRiftStage();
            }
            else
            {
                CloseForm();
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _rewardListBar.RecycleItems(true);
            // The list is filled again on every show, so clearing it here keeps rewards from
            // piling up across shows.
            _reawardItems.Clear();
        }

        public override void OnFormDiscover()
        {
            // Runs when a form on top, such as the stone count form, closes, so the counters
            // reflect any change made there.
            base.OnFormDiscover();
            // 刷新副本挑战
            RefreshSweepCount();
        }

        /// <summary>
        /// 物体被点击
        /// </summary>
        /// <param name="button"></param>
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                // 开始进入
                case "Confirm":
                    EnterRift();
                    break;
                case "Sweep":
                    EnterSweep(1);
                    break;
                case "SweepMore":
                    // Uses the count last computed by RefreshSweepCount.
                    EnterSweep(_sweepCount);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Method

        private void EnterSweep(int sweepCount)
        {
            // This checks PlayerData.DungeonTimes, not the currentTimes passed in on show.
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.DungeonTimes > 0)
            {
                _consumableItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(1);
                if (_consumableItem.CurrentAmount >= sweepCount)
                {
                    // 副本调整，进入时才扣除尝魔石
                    _consumableItem.CurrentAmount -= sweepCount;
                    // The local amount is already lowered when the sweep request is sent.
                    ConnectServer.Instance.GetQuestSweep(riftStage.StageID, riftStage.riftType, sweepCount, SweepCallBack);
                    DisableFormTouch();
                }
                else
                {
                    ShowTipRiftStone(sweepCount);
                }
            }
            else
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPRIFT_NOTIMES);
            }
        }



        void SweepCallBack(int code, LitJson.JsonData jsonData)
        {
            EnableFormTouch();
            switch (code)
            {
                case 0:
                    // "y"[0] is the new challenge count, stored in PlayerData and mirrored into
                    // currentTimes; "d" holds the items gained.
                    MonoBehaviourSingleton<DataManager>.Instance.PlayerData.SetDungeonTimes((int)jsonData["y"][0]);
                    currentTimes = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.DungeonTimes;
                    MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
                    // A "f" key in the reply shows the full-bag mail tip and lights the mail red
                    // dot.
                    if (jsonData.Keys.Contains("f"))
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_FULLBAG_MAIL, true);
                        MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotActive(RedDotType.MailRed, 1);
                    }
                    RefreshSweepCount();
                    break;
                // Code 840 shows the no-times tip; other failure codes are only logged here.
                case 840:
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPRIFT_NOTIMES);
                    break;
                default:
                    Debug.LogError("Error:" + code);
                    break;
            }
        }

        private void EnterRift()
        {
            // Nothing happens unless the GameManager allows a mode change.
            if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode(true))
            {
                if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.DungeonTimes > 0)
                {
                    _consumableItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(1);
                    if (_consumableItem.CurrentAmount >= 1)
                    {
                        // 副本调整，进入时才扣除尝魔石
                        _consumableItem.CurrentAmount -= 1;
                        DisableFormTouch();
                        // RequestFight is paired with RequestFightBack, which EnterDungeonCallBack
                        // calls whatever the result code is.
                        MonoBehaviourSingleton<GameManager>.Instance.RequestFight();
                        ConnectServer.Instance.GetQuestEnter(riftStage.StageID, riftStage.riftType, EnterDungeonCallBack);
                    }
                    else
                    {
                        ShowTipRiftStone(1);
                    }
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPRIFT_NOTIMES);
                }
            }

        }

        void EnterDungeonCallBack(int code, LitJson.JsonData jsonData)
        {
            EnableFormTouch();
            MonoBehaviourSingleton<GameManager>.Instance.RequestFightBack();
            switch (code)
            {
                case 0:
                    // On success the fight header from "t" is set, the rift forms close, the last
                    // dungeon is recorded and only then is the game mode switched.
                    ConnectServer.Instance.SetFightHeaders(jsonData["t"].ToString());
                    CloseUI();
                    MonoBehaviourSingleton<DataManager>.Instance.PlayerData.SetLastDungeon(riftStage.StageID);
                    MonoBehaviourSingleton<GameManager>.Instance.SetGameMode(riftGameMode);
                    break;
                case 840:
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPRIFT_NOTIMES);
                    break;
                default:
                    ErrorCode.ErrorTip(code);
                    Debug.LogError("Error:" + code);
                    break;
            }
        }

        private void CloseUI()
        {
            // Closes this popup and the three rift forms that can sit beneath it.
            CloseForm();
            CloseForm(UIFormId.UIRiftTeamForm);
            CloseForm(UIFormId.UIRiftTypeForm);
            CloseForm(UIFormId.UIRiftEquipForm);
        }

        private void ShowTipRiftStone(int count)
        {
            // Passes the consumable item and the amount that was needed.
            ShowForm(UIFormId.UIRiftStoneCountForm, _consumableItem, count);
        }

        /// <summary>
        /// 显示副本信息和奖励
        /// </summary>
        private void ShowRiftStage()
        {
            _stageNameText.text = riftStage._stageName;

            _riftTimeText.text = string.Format("{0}/{1}", currentTimes, maxChallengeTimes);

            // The sweep objects are set again below from riftStage.isPass, so their final
            // visibility depends only on whether the stage was passed.
            _sweepGameObject.SetActive(isCanSweep);
            _sweepTipGameObject.SetActive(isCanSweep);
            _itemGameObject.SetActive(isNeedItem);

            if (isNeedItem)
            {
                _itemImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(ItemConfig.Get(1).ItemIcon);
                _consumableItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(1);
                // The required amount is always shown as 1.
                _needItemText.text = _consumableItem.CurrentAmount + "/" + 1;
            }

            _sweepGameObject.SetActive(riftStage.isPass);
            _sweepTipGameObject.SetActive(!riftStage.isPass);

            // Caches an open UIRiftEquipForm so CheckRiftEquipUI can ask it to refresh; it is null
            // when that form is not open.
            BaseForm baseForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIRiftEquipForm);
            if (baseForm != null)
            {
                uiRiftEquipForm = baseForm.GetComponent<UIRiftEquipForm>();
            }
            else
            {
                uiRiftEquipForm = null;
            }

            RefreshSweepCount();
            RefreshEquipRewardItem();
        }
        /// <summary>
        /// 刷新扫荡次数和副本挑战次数
        /// </summary>
        private void RefreshSweepCount()
        {
            // 扫荡可以的最大次数
            if (currentTimes >= 10)
            {
                // The sweep count is capped at 10, equals currentTimes from 1 to 9, and falls back
                // to 1 at zero or below. For example, 4 gives 4 and 15 gives 10.
                _sweepNumText.text = string.Format(GameConst.StringRiftSweepText, 10);
                _sweepCount = 10;
            }
            else if (currentTimes > 0)
            {
                _sweepNumText.text = string.Format(GameConst.StringRiftSweepText, currentTimes);
                _sweepCount = currentTimes;
            }
            else
            {
                _sweepNumText.text = string.Format(GameConst.StringRiftSweepText, 1);
                _sweepCount = 1;
            }

            // 刷新副本挑战次数
            _riftTimeText.text = string.Format("{0}/{1}", currentTimes, maxChallengeTimes);

            // 刷新扫荡石数量
            _consumableItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(1);           
            // The stone count is read again from the inventory, so local deductions made by sweeps
            // show here.
            _needItemText.text = _consumableItem.CurrentAmount + "/" + 1;

            // 武器迷窟检查UI
            CheckRiftEquipUI();
        }

        void CheckRiftEquipUI()
        {
            if (uiRiftEquipForm != null)
            {
                uiRiftEquipForm.RefreshData();
            }
        }

        // 装备本 奖励展示
        private void RefreshEquipRewardItem()
        {
            // Both drop lists are flat pairs read two at a time; integer division drops an odd
            // trailing value.
            DungeonEquipmentConfig _dungeonEquipmentConfig = DungeonEquipmentConfig.Get(riftStage.StageID);
            int _lv = 0;
            // 装备
            for (int i = 0; i < _dungeonEquipmentConfig.ShowDropEquipList.Length / 2; ++i)
            {
                // Equipment pairs are an id and an ItemQuality; _lv is 0, so the id is used
                // unchanged.
                _reawardItems.Add(SingletonObject<ItemPool>.Instance.GetEquipment(_dungeonEquipmentConfig.ShowDropEquipList[i * 2] + _lv, (ItemQuality)_dungeonEquipmentConfig.ShowDropEquipList[i * 2 + 1]));
            }

            // 道具
            for (int i = 0; i < _dungeonEquipmentConfig.ShowDropItemList.Length / 2; ++i)
            {
                // Item pairs pass their first and second values to TransformItem, with 1 as the
                // third argument.
                _reawardItems.Add(ItemTransformer.TransformItem(_dungeonEquipmentConfig.ShowDropItemList[i * 2], _dungeonEquipmentConfig.ShowDropItemList[i * 2 + 1], 1));

            }

            _rewardListBar.Init(_reawardItems);
        }
        #endregion
    }
}
