/*
 * Lists the stages of one rift type and sends a stage click to the stage popup, a purchase prompt
 * or a tip. When shown with fewer than two parameters, it picks the rift type from the current
 * game mode (only while the type is still None) and asks the server for the quest list, which
 * RiftBack draws. ShowFormRiftType reads the DungeonConfig row for the type, then fills the
 * challenge counter and the stage status. InitStageItem then builds or reuses the child stage
 * items and wires each button to CheckEnterRift. currentTimes, dungeonPurchaseTimes and
 * StageStatus are shared state that server replies and MinusChanllegeTimes update.
 */
using System.Linq;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Rift
{
    /// <summary>
    /// 封魔之渊和副本菜单对象
    /// </summary>
    public class UIRiftTypeForm : BaseFormWithHelp
    {
        #region Property
        /// <summary>
        /// Indexed by (int)riftType - 1, so element 0 belongs to the RiftType value 1 and the order
        /// must follow the enum values.
        /// </summary>
        [Space(10)]
        //封魔之渊
        public Sprite[] _titleImageList;

        [SerializeField]
        private Image _titleImage;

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

        #region Data
        private JsonData jsonData;
        /// <summary>
        /// Never reset between shows, so a later show without parameters reuses the last type
        /// instead of deriving it again from the game mode.
        /// </summary>
        private RiftType riftType = RiftType.None;
        /// <summary>
        /// CheckRiftModel leaves this value unchanged for types it does not list, such as None.
        /// </summary>
        private GameMode riftGameMode = GameMode.EquipDungeon;
        private DungeonConfig dungeonConfig;
        private DungeonVipConfig dungeonVipConfig;
        private VipConfig vipConfig;

        /// <summary>
        /// These four flags are copied from the DungeonConfig row, where a value of 1 means true
        /// and anything else means false.
        /// </summary>
        private bool isCanSweep;
        private bool isContinueStage;
        private bool isCanBuy;
        private bool isNeedItem;

        /// <summary>
        /// Left side of the challenge counter; a non-VIP stage can only be entered while it is
        /// above zero.
        /// </summary>
        private int currentTimes;
        private int maxChallengeTimes;
        /// <summary>
        /// Number of purchases already made; ShowBuyTimes prices the next purchase from it.
        /// </summary>
        private int dungeonPurchaseTimes;
        private int StageCount = 1;
        /// <summary>
        /// One parsed integer per entry of the server status array; isPassStage only uses its
        /// length. It is null when the reply has no status array.
        /// </summary>
        private int[] StageStatus;

        #endregion

        #region Mono

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // With two or more parameters, param[0] must be a RiftType and param[1] JSON laid out
            // like the quest list reply, and no server request is sent.
            if (param.Length > 1)
            {
                riftType = (RiftType)param[0];
                jsonData = (JsonData)param[1];
                ShowFormRiftType(jsonData);
                return;
            }
            if(riftType == RiftType.None)
            {
                riftType = CheckDungenRifType();
            }
            // Touch stays off until RiftBack, which turns it back on for both success and failure
            // codes.
            DisableFormTouch();
            ConnectServer.Instance.GetQuestList(riftType, RiftBack);
        }

        /// <summary>
        /// Any mode not listed, including EquipDungeon, maps to VipRift.
        /// </summary>
        RiftType CheckDungenRifType()
        {
            switch (MonoBehaviourSingleton<GameManager>.Instance.CurrentGameMode)
            {
                case GameMode.FeatherDungon:
                    return RiftType.FeatherRift;
                case GameMode.GoldDungeon:
                    return RiftType.GodRift;
                case GameMode.ItemDungeon:
                    return RiftType.ItemRift;
                default:
                    return RiftType.VipRift;
            }

        }

        /// <summary>
        /// Code 0 draws the reply; any other code closes the form and logs the code together with
        /// the rift type.
        /// </summary>
        void RiftBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            switch (code)
            {
                case 0:
                    ShowFormRiftType(jsonData);
                    break;
                default:
                    CloseForm();
                    Debug.LogError("Error:" + code + riftType);
                    break;
            }
        }

        public override void OnFormCover()
        {
            base.OnFormCover();
            // Scrolling is turned off while another form covers this one, and OnFormDiscover turns
            // it back on.
            CheckScroll(false);
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            CheckScroll(true);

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

        #region Method
        // 打开/关闭滚动
        private void CheckScroll(bool open)
        {
            _scrollRect.enabled = open;
        }

        #region Init

        private void CheckRiftModel()
        {
            // Sets the game mode passed on to the stage popup, which EnterDungeonCallBack switches
            // to after a successful entry.
            switch (riftType)
            {
                case RiftType.VipRift:
                    riftGameMode = GameMode.VipDungeon;
                    break;
                case RiftType.EquipRift:
                    riftGameMode = GameMode.EquipDungeon;
                    break;
                case RiftType.FeatherRift:
                    riftGameMode = GameMode.FeatherDungon;
                    break;
                case RiftType.GodRift:
                    riftGameMode = GameMode.GoldDungeon;
                    break;
                case RiftType.ItemRift:
                    riftGameMode = GameMode.ItemDungeon;
                    break;
                default:
                    break;
            }
        }

        private void ShowFormRiftType(JsonData jsonData)
        {
            // CheckRiftModel runs first so riftGameMode is ready before any stage can be clicked.
            CheckRiftModel();
            _titleImage.sprite = _titleImageList[(int)riftType - 1];
            dungeonConfig = DungeonConfig.Get((int)riftType);
            StageCount = dungeonConfig.StageNum;
            isCanSweep = dungeonConfig.CanSweep == 1 ? true : false;
            isCanBuy = dungeonConfig.CanBuy == 1? true : false;
            isContinueStage = dungeonConfig.IsContinue == 1 ? true : false;
            isNeedItem = dungeonConfig.ItemType == 1 ? true : false;
            if(riftType != RiftType.VipRift)
            {
                // For non-VIP rifts the reply is an array: [0] is the stage status list, [1] the
                // current challenge count and [2] the purchases made.
                currentTimes = int.Parse(jsonData[1].ToString());
                dungeonPurchaseTimes = int.Parse(jsonData[2].ToString());
                if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip > 0)
                {
                    vipConfig = VipConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip);
                    // The VIP bonus list starts at RiftType value 2. For example, with type value
                    // 3, a bonus of 2 at index 1 and Count 5, the maximum is 7.
                    maxChallengeTimes = vipConfig.DungeonTimeList[(int)riftType - 2] + dungeonConfig.Count;
                    _challengeTimes.text = string.Format(GameConst.StringRiftStageCount, currentTimes, maxChallengeTimes);
                }
                else
                {
                    maxChallengeTimes = dungeonConfig.Count;
                    _challengeTimes.text = string.Format(GameConst.StringRiftStageCount, currentTimes, maxChallengeTimes);
                }
                _challengeTimes.gameObject.SetActive(true);
                CheckStageStstus(jsonData[0]);
            }
            else
            {
                // VIP rifts show no counter and leave StageStatus as it was.
                _challengeTimes.gameObject.SetActive(false);
            }
            InitStageItem(jsonData);
        }
        // 刷新挑战次数
        private void RefreshChallengeTimes()
        {
            // Repeats the maximum calculation from ShowFormRiftType and reads the player's VIP
            // level again on each call.
            if(riftType != RiftType.VipRift)
            {
                if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip > 0)
                {
                    vipConfig = VipConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip);
                    maxChallengeTimes = vipConfig.DungeonTimeList[(int)riftType - 2] + dungeonConfig.Count;
                    _challengeTimes.text = string.Format(GameConst.StringRiftStageCount, currentTimes, maxChallengeTimes);
                }
                else
                {
                    maxChallengeTimes = dungeonConfig.Count;
                    _challengeTimes.text = string.Format(GameConst.StringRiftStageCount, currentTimes, maxChallengeTimes);
                }
                _challengeTimes.gameObject.SetActive(true);
            }
        }
        // 挑战次数减法
        public void MinusChanllegeTimes(int times)
        {
            // Subtracts the value as given and redraws the counter through RefreshChallengeTimes.
            currentTimes -= times;
            RefreshChallengeTimes();
        }

        private void CheckStageStstus(JsonData jsonData)
        {
            if (jsonData != null)
            {
                // Each element is turned to text and parsed, so a non-numeric entry makes
                // int.Parse throw.
                StageStatus = new int[jsonData.Count];
                for(int i = 0; i < jsonData.Count; ++i)
                {
                    StageStatus[i] = int.Parse(jsonData[i].ToString());
                }
            }
            else
            {
                StageStatus = null;
            }
        }

        private void InitStageItem(JsonData jsonData)
        {
            for(int i = 0; i < _stageParent.childCount; ++i)
            {
                // Every child is hidden first, so extra items left from a longer stage list stay
                // hidden.
                _stageParent.GetChild(i).gameObject.SetActive(false);
            }
            // 初始化副本
            for (int i = 0; i < StageCount; ++i)
            {
                // New items are only instantiated for the missing indices; existing children are
                // reused.
                if (i >= _stageParent.childCount)
                {
                    Instantiate(_riftStageItem, _stageParent);
                }
            }

            for (int i = 0; i < StageCount; ++i)
            {
                RiftStage _riftStage = _stageParent.GetChild(i).GetComponent<RiftStage>();
                _riftStage.InitRiftStage(i + 1, riftType, jsonData, isPassStage(i + 1), true);

                // Rebinds the button on each init, because the items are reused.
                InitStageClick(_riftStage);
            }
            // The height is at least six rows. For example, 4 stages with cell height 100 and
            // spacing 10 give 6 × 110 = 660.
            _stageParent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(StageCount, 6) * (group.cellSize.y + group.spacing.y));

            CheckScroll(true);

            if (riftType != RiftType.VipRift)
            {
                // Finds the last zero-based i for which isPassStage(i) holds, steps back one row
                // unless it is 0, and scrolls there, where 1 is the top. With 10 stages and a
                // status length of 3, i = 4 is the last passing index, it becomes 3, and the
                // position is 7/10 = 0.7.
                int index = 0;
                for (int i = 0; i < StageCount; ++i)
                {
                    if (isPassStage(i))
                    {
                        index = i;
                    }
                }
                if (index != 0)
                {
                    index--;
                }
                _scrollRect.verticalNormalizedPosition = (float)(StageCount - index) / StageCount;
            }
            else
            {
                // VIP rifts always open scrolled to the top.
                _scrollRect.verticalNormalizedPosition = 1;
            }
        }
        
        private int GetRewardsIndex(JsonData data)
        {
            int index = -1;
            return index;
        }

        private bool isPassStage(int stageId)
        {
            // Because && binds tighter than ||, this is true when the array exists and stageId is
            // at most its length or exactly one past it, or when the array is null and stageId is
            // 1. With a length of 3, stages 1 to 4 pass and stage 5 does not.
            if(StageStatus != null && (StageStatus.Length >= stageId || (StageStatus.Length + 1) == stageId) ||
                StageStatus == null && stageId == 1)
            {
                return true;
            }
            return false;
        }

        private void InitStageClick(RiftStage riftStage)
        {
            // The stage's own EventTriggerListener is switched off so only the button handler
            // reacts.
            riftStage.GetComponent<EventTriggerListener>().enabled = false;
            Button btn = riftStage.GetComponent<Button>();

            // Removing old listeners before adding keeps reused items from stacking several
            // handlers.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(delegate
            {
                CheckEnterRift(riftStage);
            });
        }

        private void ShowVipTip()
        {
            // Confirm closes this form before opening the pay form; cancel does nothing.
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm, GameConst.StringRiftVipTip, GameConst.StringConfirm, GameConst.StringCancel, new System.Action(delegate
            {
                CloseForm();
                ShowForm(UIFormId.UIPayForm);

            }), null);
        }

        private void CheckEnterRift(RiftStage riftStage)
        {
            // VIP stages use the stage's own vipStageTimes rather than currentTimes. Parameters go
            // to UIStageRiftForm in the order its OnFormShow reads them.
            if(riftType == RiftType.VipRift)
            {
                if (!riftStage.isLock)
                {
                    // 大于0进入,否则 确定弹出开通VIP；开通了VIP弹出后续扩展
                    if (riftStage.vipStageTimes > 0)
                    {
                        ShowForm(UIFormId.UIStageRiftForm, riftStage, isCanSweep, isNeedItem, riftStage.vipStageTimes, riftStage.maxVipStageTimes, riftGameMode);
                    }
                    else
                    {
                        // VIP levels below the number of VipConfig keys get the pay prompt; higher
                        // levels go to the purchase path.
                        if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip < VipConfig.GetKeys().Length)
                        {
                            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm, GameConst.StringRiftVipTimesTip,
                                GameConst.StringConfirm, GameConst.StringCancel, new System.Action(delegate { CloseForm(); ShowForm(UIFormId.UIPayForm); }), null);
                        }
                        else
                        {
                            CheckBuyChallengeTimes();
                        }
                    }
                }
                else
                {
                    ShowVipTip();
                }
            }
            else
            {
                if (!riftStage.isLock)
                {
                    if (currentTimes > 0)
                    {
                        // In a continuous dungeon, only stages that pass isPassStage can be
                        // entered; otherwise any unlocked stage opens.
                        if (isContinueStage)
                        {
                            if (isPassStage(riftStage.IndexID))
                            {
                                ShowForm(UIFormId.UIStageRiftForm, riftStage, isCanSweep, isNeedItem, currentTimes, maxChallengeTimes, riftGameMode);
                            }
                            else
                            {
                                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPRIFT_STAGELOCK);
                            }
                        }
                        else
                        {
                            ShowForm(UIFormId.UIStageRiftForm, riftStage, isCanSweep, isNeedItem, currentTimes, maxChallengeTimes, riftGameMode);
                        }
                    }
                    else
                    {
                        CheckBuyChallengeTimes();
                    }
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_LEVELNOTENOUGH);
                }
            }
        }

        private void CheckBuyChallengeTimes()
        {
            // When buying is not allowed, the tip depends on whether the VIP level is still below
            // the number of VipConfig keys.
            if (isCanBuy)
            {
                ShowBuyTimes();
            }
            else
            {
                if(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip < VipConfig.GetKeys().Length)
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRiftVipTimesTip);
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTodayTimeOver);
                }               
            }
        }

        private void ShowBuyTimes()
        {
            // The price rises by 5 per earlier purchase from a base of 15. For example, 2
            // purchases cost 25.
            int diamonds = (dungeonPurchaseTimes * 5) + 15;
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm, string.Format(GameConst.StringRiftBuyTime, diamonds), GameConst.StringConfirm, GameConst.StringCancel,
                new System.Action(delegate
                {
                    // This balance check is done on the client; the request is only sent when it
                    // passes, and touch stays off until BuyTimesCallBack.
                    if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, (ulong)diamonds))
                    {
                        ConnectServer.Instance.GetQuestPurchase(riftType, BuyTimesCallBack);
                        DisableFormTouch();
                    }
                    else
                    {
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
                    }
                }), null);
        }

        private void BuyTimesCallBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            switch (code)
            {
                case 0:
                    {
                        Debug.Log(jsonData.ToString());
                        // "y" holds [current challenge count, purchases made] and "z" holds token
                        // balances; either key may be missing.
                        if (jsonData.Keys.Contains("y"))
                        {
                            currentTimes = (int)jsonData["y"][0];
                            dungeonPurchaseTimes = (int)jsonData["y"][1];
                        }
                        //刷新产出
                        if (jsonData.Keys.Contains("z"))
                        {
                            MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
                        }

                        // Only the counter is redrawn; the stage list is not rebuilt.
                        RefreshChallengeTimes();
                    }                 
                    break;
                default:
                    ErrorCode.ErrorTip(code);
                    Debug.LogError("Error:" + code);
                    break;
            }

        }

        #endregion
        #endregion
    }
}
