/*
 * Drives the main game screen: it keeps the player's name, currency, level, experience and combat
 * power labels current and shows or hides many feature buttons. Init caches the player data and
 * subscribes handlers to data and manager events. The show, cover, discover and hide hooks flip
 * IsInForm, which fires OnEnterMainForm or OnExitMainForm. Several checks ride on OnEnterMainForm
 * until their condition is settled and then unsubscribe. Server replies arrive as positional JSON
 * arrays and update buttons, tutorials and the achievement panel. Tutorial, auto-boss and
 * equipment checks act only while _isInForm is true.
 */
namespace Assets.Scripts.UI.Forms.Main {
    using Assets.Scripts.Core.Data;
    using Assets.Scripts.Core.Items;
    using Assets.Scripts.Core.Manager;
    using Assets.Scripts.Core.Player;
    using Assets.Scripts.General;
    using Assets.Scripts.Tools;
    using Assets.Scripts.Tutorial;
    using Assets.Scripts.UI.Asynchronous;
    using Assets.Scripts.UI.Base;
    using Assets.Scripts.UI.PopUp.Artifact;
    using Assets.Scripts.UI.PopUp.Boss;
    using Assets.Scripts.UI.PopUp.DefendHome;
    using Assets.Scripts.UI.PopUp.KingBattle;
    using Assets.Scripts.UI.PopUp.LimitGift;
    using Assets.Scripts.UI.PopUp.PowerUp;
    using Assets.Scripts.UI.RedDotTip;
    using Assets.Scripts.UI.Tips;
    using LitJson;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Init must run before any show or hide hook, since it caches the two canvases, the raycaster
    /// and _playerData that almost every method reads.
    /// </summary>
    public class UIMainForm : BaseForm {

        [Space(10)]
        public Text NameText;
        public Text DiamondsText;
        public Text CoinsText;
        public AsynchronousImage PlayerAvatar;
        public Text PlayerLevelText;
        public Text CombatPowerText;
        public Text ExpText;
        public Image ExpBar;
        public LevelMapBar LevelBar;
        /// <summary>
        /// ActiveDynamicObjects switches these on together when the form is shown or discovered,
        /// and off when it is covered or hidden; every entry must be non-null or the loop throws.
        /// </summary>
        public GameObject[] DynamicGameObjects;

        /// <summary>
        /// 玩家数据
        /// </summary>
        private PlayerServerData _playerData;
        /// <summary>
        /// Backing flag for IsInForm. Init and the checks read or reset this field directly, so
        /// doing so does not fire the enter or exit events.
        /// </summary>
        private bool _isInForm;
        /// <summary>
        /// 进入主页面的事件
        /// </summary>
        public event Action OnEnterMainForm;
        /// <summary>
        /// 离开主页面的事件
        /// </summary>
        public event Action OnExitMainForm;

        /// <summary>
        /// 是否在这个窗口（非pop up想叠加情况下）
        /// </summary>
        private bool IsInForm {
            get {
                return this._isInForm;
            }
            // The setter fires OnEnterMainForm on true and OnExitMainForm on false on every
            // assignment, even when the value is unchanged, so both OnFormShow and OnFormDiscover
            // re-run all enter handlers.
            set {
                this._isInForm = value;
                if (this._isInForm) {
                    if (this.OnEnterMainForm != null) {
                        this.OnEnterMainForm();
                    }
                    return;
                }
                if (this.OnExitMainForm != null) {
                    this.OnExitMainForm();
                }
            }
        }
        /// <summary>
        /// OnGameModeChange shows these objects only in LevelNormal mode.
        /// </summary>
        [Space(10)]
        [SerializeField]
        private GameObject[] _levelShowGameObjects;
        /// <summary>
        /// OnMapChanged shows this bar only outside LevelNormal mode.
        /// </summary>
        [SerializeField]
        private BossInfoBar _bossInfoBar;

        public override void Init() {
            base.Init();
            // Both events are cleared before any handler is added, so the handlers attached below
            // start from an empty list each time Init runs.
            this.OnEnterMainForm = null;
            this.OnExitMainForm = null;
            // Setting the field rather than the property keeps the enter and exit handlers from
            // firing during setup.
            this._isInForm = false;

            this.DisableFormTouch();
            // Transform.Find returns null when a child is missing. The layout must therefore
            // contain a child "Dynamic" with a GraphicRaycaster and a Canvas, and a child "Static"
            // with a Canvas, or these lines throw.
            this.FormRaycaster = this.CacheRectTransform.Find("Dynamic").GetComponent<GraphicRaycaster>();
            this._dynamicCanvas = this.FormRaycaster.GetComponent<Canvas>();
            this._staticCanvas = this.CacheRectTransform.Find("Static").GetComponent<Canvas>();
            //先关掉canvas，开启对应canvas时打开
            this._dynamicCanvas.enabled = false;
            this._staticCanvas.enabled = false;

            // The player data is cached once here, and later reads go through this reference.
            this._playerData = DataManager.Instance.PlayerData;
            this.UpdatePlayerName();
            this.VipText.text = this._playerData.PlayerVip.ToString();

            // Token changes are routed through OnTokenChange, which reacts only to ids 9001 and
            // 9002.
            InventoryManager.Instance.OnTokenChange += this.OnTokenChange;
            PlayerController.Instance.OnCombatPowerChanged += () => { this.UpdateCombatPower(); };
            this._playerData.OnExpChanged += () => { this.UpdateExp(); };
            // CheckTutorial runs on every wave change until the ActiveArtifactSuit tutorial
            // callback unsubscribes it.
            this._playerData.OnPlayerWaveChanged += this.CheckTutorial;
            this._playerData.OnPlayerWaveChanged += () => { this.LevelBar.UpdateLevelProgress(); };
            this._playerData.OnPlayerLevelIdChanged += () => { this.LevelBar.UpdateLevelName(); };
            this._playerData.OnPlayerLevelChanged += () => { this.UpdatePlayerLevel(); };
            // This handler is attached by method group, so CheckMainAchievement and
            // InitAchievementInfo can remove it again when no achievement is left.
            this._playerData.OnPlayerLevelChanged += this.CheckMainAchievement;
            this._playerData.OnPlayerLevelChanged += () => { this.LevelBar.UpdateLevelBossBubbleStatus(); };
            GameManager.Instance.OnGameModeChanged += () => { this.OnGameModeChange(); };
            // The auto-boss check is wired only when the player is below level 7 at startup.
            // CheckLevel itself acts only at exactly level 7.
            if (DataManager.Instance.PlayerData.PlayerLevel < 7) {
                this._playerData.OnPlayerLevelChanged += () => { this.CheckLevel(); };
            }
            
            // These buttons start hidden, and the start events show them later.
            // HideDefendHomeButton also asks DefendHomeManager to refresh its activity.
            this.HideWorldBossButton();
            this.HideDefendHomeButton();
            this.ButtonFirstPay.SetActive(false);
            ActivityBossManager.Instance.OnWorldBossAcivityStart += () => { this.ShowWorldBossButton(); };
            ActivityBossManager.Instance.OnWorldBossAcivityEnd += () => { this.HideWorldBossButton(); };
            DefendHomeManager.Instance.OnDefendHomeStart += () => { this.ShowDefendHomeButton(); };
            DefendHomeManager.Instance.OnDefendHomeEnd += () => { this.HideDefendHomeButton(); };
            MapManager.Instance.OnMapChanged += () => { this.OnMapChanged(); };
            // The player controller and the PK manager both report invincible-skill buffs through
            // the same handler, so either source can open or close the buff list form.
            PlayerController.Instance.OnInvincibleSkillShow += (args, args1, arg3) => { 
                this.OnPlayerBuffUpdate(args, args1, arg3); };
            PkManager.Instance.OnInvincibleSkillShow += (args, args1, arg3) => { 
                this.OnPlayerBuffUpdate(args, args1, arg3); };
            // The red-dot, king battle and tutorial-complete events each pass their bool straight
            // to the matching setter.
            ButtonFlexControl.Instance.TotalRedDot += this.SetFlexButtonRedDot;
            RedTipControl.Instance.OnKingBattleTimeChange += ShowKingBattleBtn;
            TutorialManager.Instance.OnTutorailComplete += SetFinishGuideVisible;

            //成就
            OnEnterMainForm += CheckMainAchievement;

            //限时礼包
            this.HideLimitGift();

            // SevenDayButtonState is hooked to both the new-day event and form entry, and unhooks
            // itself from them depending on the server day.
            DataManager.Instance.OnNewDay += SevenDayButtonState;
            OnEnterMainForm += SevenDayButtonState;

            OnEnterMainForm += UpdateRingButton;

            OnEnterMainForm += ShowBindForm;

            //七日/开服活动
            this.SevenDayButtonState();

            //绑定账号
            UpdateShowBindButton(!ServerData.AccountHava);

            // With an online reward pending, the reward item is initialised and refreshed on mode
            // change and on form entry, and the single UpdatePowerUpInfo call keeps the power-up
            // button hidden. Without one, the reward object is destroyed and the power-up button
            // is shown at once, with no level check.
            if (_playerData.HasOnlineReward) {
                _onLineReward.Init();
                //在线礼包
                GameManager.Instance.OnGameModeChanged += UpdateOnlineRewardShow;
                OnEnterMainForm += UpdateOnlineRewardShow;
                UpdatePowerUpInfo();
            } else {
                Destroy(_onLineReward.gameObject);
                PowerUpButton.SetActive(true);
            }

            //皇家信件
            InitRoyalMailText();
        }

        /// <summary>
        /// The server day picks the state. Day 3 with ActiveArtifactSuit complete shows the button
        /// only while the flex menu is out and drops the form-entry hook. Day 3 before that
        /// tutorial hides it and keeps both hooks. Day 9 or later hides it and removes both hooks.
        /// A negative day just hides it.
        /// </summary>
        public void SevenDayButtonState() {
            int day = (int)DataManager.Instance.ServerDay;
            if (day < 0) {
                this._sevenDayButton.SetActive(false);
            } else if (day <= 8) {
                if (TutorialManager.Instance.IsTutorialComplete(TutorialSection.ActiveArtifactSuit)) {
                    OnEnterMainForm -= SevenDayButtonState;
                    this._sevenDayButton.SetActive(ButtonFlexControl.Instance.FlexOut);
                } else {
                    this._sevenDayButton.SetActive(false);
                }
            } else {
                DataManager.Instance.OnNewDay -= SevenDayButtonState;
                OnEnterMainForm -= SevenDayButtonState;
                this._sevenDayButton.SetActive(false);
            }
        }

        private void HideWorldBossButton() {
            this._bossButton.CacheGameObject.SetActive(false);
        }

        private void ShowWorldBossButton() {
            // Visibility is left to BossButton.Init, which receives the current world boss
            // progress.
            this._bossButton.Init(ActivityBossManager.Instance.GetWorldBossProgress());
        }

        void ShowDefendHomeButton() {
            this._defendHomeButton.Init();
        }

        void HideDefendHomeButton() {
            this._defendHomeButton.CacheGameObject.SetActive(false);
            // Hiding also makes DefendHomeManager refresh its defence activity state.
            DefendHomeManager.Instance.RefreshDefenceActivity();
        }

        void ShowKingBattleBtn(bool visible) {
            _kingBattleBtn.Show(visible);
        }

        /// <summary>
        /// 检测ESC按键
        /// </summary>
        void Update() {
            // The Escape key is ignored while a tutorial is running.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                if (!TutorialManager.Instance.IsTutorialing) {
                    ShowExit();
                }
            }
        }

        /// <summary>
        /// 显示退出
        /// </summary>
        private void ShowExit() {
            // When the channel needs its own exit dialog, that dialog replaces the game's exit
            // form and nothing else runs.
            if (ChannelControl.IsNeedChannelExit()) {
                ChannelControl.ShowChannelExit();
                return;
            }
            // The exit form is not opened again while it exists and reports IsDiscover.
            if (UIManager.Instance.GetForm(UIFormId.UIExitForm) != null && UIManager.Instance.GetForm(UIFormId.UIExitForm).IsDiscover) {
                return;
            }
            this.ShowForm(UIFormId.UIExitForm);
        }

        /// <summary>
        /// 检测可以开放自动Boss
        /// </summary>
        private void CheckLevel() {
            // The conditions are: auto boss not yet enabled, this form in front, level exactly 7
            // and the continuous tutorial finished. CheckAutoBoss(true) runs before the auto-boss
            // form opens. Levels above 7 never match the equality test.
            if (!_playerData.ISAuto_Boss && _isInForm && DataManager.Instance.PlayerData.PlayerLevel == 7
                && TutorialManager.Instance.IsContinuousTutorialComplete() == true) {
                DataManager.Instance.PlayerData.CheckAutoBoss(true);
                ShowForm(UIFormId.UIAutoBossForm);
            }
        }

        /// <summary>
        /// Holds the Time.time of the last first-pay request or reply. UpdateFirstPay waits until
        /// more than one second has passed since then, so with the start value of 0 the first
        /// request can go out only after one second of game time.
        /// </summary>
        private float _lastConnectTime = 0;
        /// <summary>
        /// Mirrors the server's first-pay flag; the FirstPay button is shown only while this is
        /// false.
        /// </summary>
        private bool _isPayFirst = true;

        /// <summary>
        /// Every reply resets the throttle time. On code 0, element 0 is the flag: 1 hides the
        /// FirstPay button and sets HaveFirstPay, and any other value shows the button. An empty
        /// array changes nothing, and other codes are only logged.
        /// </summary>
        void GetPayFirstInFo(int code, JsonData jsonStr) {
            this._lastConnectTime = Time.time;
            switch (code) {
                case 0:
                    if (jsonStr.Count > 0) {
                        this._isPayFirst = (int)jsonStr[0] == 1;
                        this.ButtonFirstPay.SetActive(!this._isPayFirst);
                        this._playerData.HaveFirstPay = this._isPayFirst;
                    }
                    break;
                default:
                    Debug.LogError(" Main PayFirstInFo code " + code); break;
            }
        }

        /// <summary>
        /// 代币数量变化
        /// </summary>
        private void OnTokenChange(int tokenId) {
            // Only these two token ids update labels; any other id is ignored.
            switch (tokenId) {
                case 9001:
                    this.UpdateCoins();
                    break;
                case 9002:
                    this.UpdateDiamonds();
                    break;
            }
        }

        /// <summary>
        /// 当窗口显示时显示动态元素
        /// </summary>
        public override void OnFormShow(params object[] objects) {
            // The menu form opens first. The level bar and dynamic objects are refreshed before
            // IsInForm fires the enter handlers.
            this.ShowForm(UIFormId.UIMenuForm);

            this.LevelBar.UpdateLevelProgress();
            this.LevelBar.UpdateLevelName();
            this.ActiveDynamicObjects(true);
            // The enter handlers (achievement, seven-day, ring, bind account, online reward,
            // power-up) run here, before the canvases below are enabled.
            this.IsInForm = true;

            this.UpdatePlayerVip();
            UpdateButtonComrade();

            RedTipControl.Instance.RefreshServerRedDot(true);

            DataManager.Instance.CheckServerDay();
            RedTipControl.Instance.UpdateMenuRedTip();
            // Init and OnFormHide disable both canvases, and only this method turns them back on.
            this._dynamicCanvas.enabled = true;
            this._staticCanvas.enabled = true;
            base.OnFormShow();
            // CheckTutorial runs last, after base.OnFormShow. It does nothing unless _isInForm is
            // true and FormRaycaster is enabled.
            this.CheckTutorial();
        }

        /// <summary>
        /// Refreshes coins, diamonds, avatar, combat power, experience and level in one pass, for
        /// use when all of these values change at once.
        /// </summary>
        public void InitInfo() {
            this.UpdateCoins();
            this.UpdateDiamonds();
            this.UpdataPlayerAvatar();
            this.UpdateCombatPower();
            this.UpdateExp();
            this.UpdatePlayerLevel();
        }

        /// <summary>
        /// 当被半遮挡，关闭动态元素（3D角色等）
        /// </summary>
        public override void OnFormCover() {
            // Being partly covered clears IsInForm, which fires the exit handlers. It also hides
            // the dynamic objects and stops the better-equipment coroutine.
            base.OnFormCover();
            this.IsInForm = false;
            this.ActiveDynamicObjects(false);
            base.StopAllCoroutines();

            DataManager.Instance.CheckServerDay();
            // Bubble tips stay hidden while the form is covered, and OnFormDiscover shows them
            // again.
            BubbleTipControl.Instance.OnBubbleStatus(false);
        }

        /// <summary>
        /// 当取消遮挡（例如上一个pop up的主页面被关闭），开启动态元素
        /// </summary>
        public override void OnFormDiscover() {
            base.OnFormDiscover();
            this.IsInForm = true;
            this.CheckTutorial();
            this.ActiveDynamicObjects(true);
            // Stopping before starting keeps a single CheckBetterEquipment loop running, even
            // after repeated discover calls.
            base.StopAllCoroutines();
            base.StartCoroutine(this.CheckBetterEquipment());
            RedTipControl.Instance.UpdateMenuRedTip();
            BubbleTipControl.Instance.OnBubbleStatus(true);
        }

        /// <summary>
        /// 当页面关闭的时候（非半遮挡）执行的动作
        /// </summary>
        public override void OnFormHide() {
            // A full hide also disables both canvases, which a cover does not, but it leaves
            // coroutines running.
            base.OnFormHide();
            this.IsInForm = false;
            this.ActiveDynamicObjects(false);
            this._dynamicCanvas.enabled = false;
            this._staticCanvas.enabled = false;
        }

        /// <summary>
        /// 开启或关闭动态物体
        /// </summary>
        private void ActiveDynamicObjects(bool active) {
            for (int i = 0; i < this.DynamicGameObjects.Length; ++i) {
                this.DynamicGameObjects[i].SetActive(active);
            }
        }

        /// <summary>
        /// 游戏模式变化时切换显示的内容 
        /// </summary>
        private void OnGameModeChange() {
            // LevelNormal is the only mode in which the level bar, bubble tips, level objects and
            // achievement panel are visible.
            bool active = GameManager.Instance.IsInGameMode(GameMode.LevelNormal);
            this.UpdateLevelBar(active);
            BubbleTipControl.Instance.OnBubbleStatus(active);
            for (int i = 0; i < this._levelShowGameObjects.Length; ++i) {
                // SetActive is called only on objects whose current state differs from the target.
                if (this._levelShowGameObjects[i].activeSelf != active) {
                    this._levelShowGameObjects[i].SetActive(active);
                }
            }
            // Any open buff list is hidden whenever the mode changes.
            UIBuffListForm buffForm = UIManager.Instance.GetForm(UIFormId.UIBuffListForm) as UIBuffListForm;
            if (buffForm != null) {
                buffForm.OnFormHide();
            }
            // Passing refresh=true makes a visible panel query the achievement again through
            // CheckMainAchievement.
            SetAchievementPanelVisible(active, true);
        }

        /// <summary>
        /// 地图变化
        /// </summary>
        void OnMapChanged() {
            // On each map change the boss info bar is hidden in LevelNormal mode, and shown and
            // refreshed in any other mode.
            if (GameManager.Instance.IsInGameMode(GameMode.LevelNormal)) {
                _bossInfoBar.CacheGameObject.SetActive(false);
                return;
            }
            _bossInfoBar.CacheGameObject.SetActive(true);
            _bossInfoBar.OnGameModeChange();
        }

        /// <summary>
        /// An itemIcon of 0 means hide, and any other value shows the buff with its time and skill
        /// name. If the form instance already exists, its own OnFormShow or OnFormHide is called
        /// directly. Otherwise UIManager hides the form or opens it with the same three arguments.
        /// </summary>
        private void OnPlayerBuffUpdate(int itemIcon, int time,string skillName)
        {
            UIBuffListForm buffForm = UIManager.Instance.GetForm(UIFormId.UIBuffListForm) as UIBuffListForm;
            if (buffForm != null){
                if (itemIcon == 0){
                    buffForm.OnFormHide();
                }
                else{
                    buffForm.OnFormShow(itemIcon,time,skillName);
                }
            }
            else{
                if (itemIcon == 0){
                    UIManager.Instance.HideForm(UIFormId.UIBuffListForm);
                }
                else{
                    this.ShowForm(UIFormId.UIBuffListForm, itemIcon, time, skillName);
                }
            }
        }

        private void UpdateLevelBar(bool active) {
            this.LevelBar.SetActive(active);
        }

        [SerializeField]
        private GameObject _totalRedDot;

        /// <summary>
        /// Turns the red dot on the shrink button on or off as the flex controller reports.
        /// </summary>
        private void SetFlexButtonRedDot(bool visible) {
            this._totalRedDot.SetActive(visible);
        }

        /// <summary>
        /// 按钮事件
        /// </summary>
        public override void OnClick(GameObject button) {
            base.OnClick(button);
            switch (button.name) {
                case "AddCoin":
                case "AddDiamond":
                case "Buy":
                    this.ShowForm(UIFormId.UIShopForm);
                    break;
                case "ChangeAvatar":
                    this.ShowForm(UIFormId.UISetForm);
                    break;
                case "OpenMap":
                    BubbleTipControl.Instance.OnClickBubble(BubbleTipType.JumpStage);
                    ShowForm(UIFormId.UIBattleListForm);
                    break;
                case "Rift":
                    this.ShowForm(UIFormId.UIFurySystemForm);
                    break;
                case "BindAccount":
                    this.ShowForm(UIFormId.UIRegisterForm);
                    break;
                case "Mail":
                case "RoyalMail":
                    // Both mail buttons open the same mailbox. Touch stays disabled until
                    // GetMailListBack re-enables it, whatever the reply code.
                    this.DisableFormTouch();
                    ConnectServer.Instance.GetMailList(this.GetMailListBack);
                    break;
                case "SignIn":
                    SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.SignPage);
                    break;
                case "VIP":
                    this.ShowForm(UIFormId.UIVipForm);
                    break;
                case "Rank":
                    this.ShowForm(UIFormId.UIRankHeadForm);
                    break;
                case "Pk":
                    this.ShowForm(UIFormId.UIPvPForm);
                    break;
                case "Task":
                    SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.TaskPage);
                    break;
                case "Artifact":
                    // The artifact and suit screens open only when the level id is above 3;
                    // otherwise a not-open tip is shown.
                    if (DataManager.Instance.PlayerData.PlayerLevelId > 3) {
                        BubbleTipControl.Instance.OnClickBubble(BubbleTipType.Weapon);
                        this.ShowForm(UIFormId.UIArtifactForm, UIArtifactForm.ArtifactType.Weapon);
                    } else {
                        TipControl.Instance.Tip_One(ErrorCode.TIP_NOTOPEN, true);
                    }
                    break;
                case "Suit":
                    if (DataManager.Instance.PlayerData.PlayerLevelId > 3) {
                        BubbleTipControl.Instance.OnClickBubble(BubbleTipType.Suit);
                        this.ShowForm(UIFormId.UIArtifactForm, UIArtifactForm.ArtifactType.Suit);
                    } else {
                        TipControl.Instance.Tip_One(ErrorCode.TIP_NOTOPEN, true);
                    }
                    break;
                case "MonthCard":
                    this.ShowForm(UIFormId.UIMonthCardForm);
                    break;
                case "FirstPay":
                    this.ShowForm(UIFormId.UIFirstPayForm);
                    break;
                case "Comrade":
                    // The comrade form opens only while fewer occupations are active than the
                    // unlocked count, the same rule that UpdateButtonComrade uses for visibility.
                    if (DataManager.Instance.PlayerData.ActiveOccuption.Count < GameConfig.UnlockedOccuptionCount) {
                        BubbleTipControl.Instance.OnClickBubble(BubbleTipType.Compare);
                        this.ShowForm(UIFormId.UIComradeForm);
                    }
                    break;
                case "LimitGift1":
                case "LimitGift2":
                    // The clicked button must carry a LimitGiftItem. Its gift id, its remaining
                    // seconds truncated to an int, and the item itself are passed to the gift
                    // form.
                    LimitGiftItem limitGiftItem = button.GetComponent<LimitGiftItem>();
                    int id = limitGiftItem.GiftID;
                    this.ShowForm(UIFormId.UILimitGiftForm, id, (int)limitGiftItem.timeSecond, limitGiftItem);
                    break;
                case "OnLineReward":
                    this.ShowForm(UIFormId.OnLineRewardForm);
                    break;
                case "PowerUp":
                    // This click is ignored while the replace-equipment form is showing.
                    if (!UIManager.Instance.GetShowForm(UIFormId.UIReplaceEquipForm)) {
                        this.ShowForm(UIFormId.UIPowerUpForm, SystemType.LvUp);
                    }
                    break;
                case "Arena":
                    BubbleTipControl.Instance.OnClickBubble(BubbleTipType.Arena);
                    this.ShowForm(UIFormId.UIArenaForm);
                    break;
                case "Title":
                    this.ShowForm(UIFormId.UIPlayerTitleForm);
                    break;
                case "LimitBoss":
                    if (!UIManager.Instance.GetShowForm(UIFormId.UIReplaceEquipForm)) {
                        BubbleTipControl.Instance.OnClickBubble(BubbleTipType.WordBoss);
                        ActivityBossManager.Instance.ShowActiveWorldBoss();
                    }
                    break;
                case "Activity":
                    this.ShowForm(UIFormId.UIActivityForm);
                    break;
                case "SevenDay":
                    // The gate is the same as in SevenDayButtonState: the ActiveArtifactSuit
                    // tutorial must be complete.
                    if (TutorialManager.Instance.IsTutorialComplete(TutorialSection.ActiveArtifactSuit)) {
                        this.ShowForm(UIFormId.UISevenDayForm);
                    } else {
                        TipControl.Instance.Tip_One(ErrorCode.TIP_NOTOPEN, true);
                    }
                    break;
                case "Friends":
                    this.ShowForm(UIFormId.UIFriendForm);
                    break;
                case "Guild":
                    SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.GuildMap);
                    break;
                case "ReBorn":
                    ShowForm(UIFormId.UIReBornForm);
                    break;
                case "AddGold":
                    ShowForm(UIFormId.UIBuyGoldForm);
                    break;
                case "Trump":
                    ShowForm(UIFormId.UITrumpForm);
                    break;
                case "Ring":
                    ShowForm(UIFormId.UIRingForm);
                    break;
                case "LimitTrump":
                    ShowForm(UIFormId.UILimitTrumpForm);
                    break;
                case "Pet":
                    ShowForm(UIFormId.UIPetForm);
                    break;
                case "Transport":
                    OpenTransportForm();
                    break;
                case "Defend":
                    ShowForm(UIFormId.UIDefendHomeForm);
                    break;
                case "Shop":
                    ShowForm(UIFormId.UIShopForm);
                    break;
                case "RedPacket":
                    ShowForm(UIFormId.UIRedPacketForm);
                    break;
                case "ShrinkButton":
                    // Toggles the flex menu and turns the arrow half a turn: -180 degrees when the
                    // menu flexes out and +180 when it folds back, so two clicks return it to the
                    // starting angle.
                    ButtonFlexControl.Instance.FlexOut = !ButtonFlexControl.Instance.FlexOut;
                    _shrinkBtn.localEulerAngles += ButtonFlexControl.Instance.FlexOut ? new Vector3(0, 0, -180) : new Vector3(0, 0, 180);
                    break;
                case "Overlord":
                    UIManager.Instance.ShowForm(UIFormId.UIKingBattleForm);
                    break;
                case "ResourcesBack":
                    UIManager.Instance.ShowForm(UIFormId.UIResourceRecoveryForm, this);
                    break;
                case "Fund":
                    UIManager.Instance.ShowForm(UIFormId.UIFundForm);
                    break;
                case "ServerArena":
                    SingletonObject<UIGotoManager>.Instance.ShowForm(GoToPage.ServerArenaPage);
                    break;
            }
        }

        /// <summary>
        /// 开启跨服竞技场
        /// </summary>
        private void OpenTransportForm() {
            // Touch stays disabled until GetTransportServerBack runs.
            this.DisableFormTouch();
            ConnectServer.Instance.GetServerArena(this.GetTransportServerBack);
        }

        /// <summary>
        /// On code 0 the reply is read by position. Elements 0 and 1 build the cross-server URL,
        /// which is stored in UrlData and handed to ConnectServer before the state is checked.
        /// Element 2 equal to 1 opens the transport form, and any other state shows the not-open
        /// tip. Code 1036 shows the arena-closed tip, and every other code shows the not-open tip.
        /// </summary>
        private void GetTransportServerBack(int code, JsonData jsonData) {
            this.EnableFormTouch();
            switch (code) {
                case 0:
                    UrlData.url_OutArena = UrlData.Geturl_OurArena(jsonData[0].ToString(), (int)jsonData[1]);
                    ConnectServer.Instance.SetCrossServerUrl(UrlData.url_OutArena);
                    int state = int.Parse(jsonData[2].ToString());
                    if (state == 1) {
                        UIManager.Instance.ShowForm(UIFormId.UITransportForm);
                    } else {
                        TipControl.Instance.Tip_One(GameConst.StringNotOpen, true);
                    }
                    break;
                case 1036:
                    TipControl.Instance.Tip_One(GameConst.StringServerArenaClose, true);
                    break;
                default:
                    TipControl.Instance.Tip_One(GameConst.StringNotOpen, true);
                    break;
            }
        }

        /// <summary>
        /// 请求邮件列表返回
        /// </summary>
        private void GetMailListBack(int code, JsonData jsonStr) {
            // Touch is re-enabled before the code is checked, so an error reply still unlocks the
            // form.
            this.EnableFormTouch();
            switch (code) {
                case 0:
                    // The raw JSON list is passed on unchanged to the mailbox form.
                    this.ShowForm(UIFormId.UIMailBoxForm, jsonStr);
                    break;
                default:
                    Debug.LogError("Mail Server Error :" + code);
                    break;
            }
        }

        //首冲界面
        public void UpdateFirstPay() {
            // A request goes out only when the feature is unlocked, no first pay is recorded, and
            // more than one second has passed since the last request or reply. The time is stamped
            // before the request, so quick repeated calls are dropped.
            if (SingletonObject<UIGotoManager>.Instance.CheckLvOpenOnly(UnlockCheckType.FirstPay)
                && !this._playerData.HaveFirstPay && this._lastConnectTime + 1 < Time.time) {
                this._lastConnectTime = Time.time;
                ConnectServer.Instance.GetPayInFo(PayInfoType.FirstPay, this.GetPayFirstInFo);
            }
        }

        /// <summary>
        /// 更新伙伴按钮显示
        /// </summary>
        public void UpdateButtonComrade() {
            // The button is shown while fewer occupations are active than
            // GameConfig.UnlockedOccuptionCount, and hidden once that count is reached.
            if (DataManager.Instance.PlayerData.ActiveOccuption.Count < GameConfig.UnlockedOccuptionCount) {
                this.ButtonComRade.SetActive(true);
            } else {
                this.ButtonComRade.SetActive(false);
            }
        }

        /// <summary>
        /// 更新玩家等级
        /// </summary>
        public void UpdatePlayerLevel() {
            // A level change also rebuilds the limit-gift data, requests pay info again and
            // re-evaluates the ring button.
            this.PlayerLevelText.text =  this._playerData.GetLevelString();
            this.CheckLimitGiftData();
            this.UpdateLimitGiftPay();
            UpdateRingButton();
        }

        /// <summary>
        /// 更新抽卡石数量
        /// </summary>
        private void UpdateDiamonds() {
            this.DiamondsText.text = NumberFormater.FormatNumber(InventoryManager.Instance.GetTokenAmount(9002));
        }

        /// <summary>
        /// 更新金币数量
        /// </summary>
        private void UpdateCoins() {
            this.CoinsText.text = NumberFormater.FormatNumber(InventoryManager.Instance.GetTokenAmount(9001));
        }

        /// <summary>
        /// 更新玩家头像
        /// </summary>
        public void UpdataPlayerAvatar() {
            this.PlayerAvatar.SetImage(SetHeadConfig.Get(this._playerData.PlayerAvatarId).Icon,0);
        }

        #region 限时礼包
        [Space(10)]
        public GameObject ButtonFirstPay;
        public GameObject LimitGiftButton;
        //限时礼包是否已领取
        private int[] LimitGiftReward;

        public Text VipText;

        /// <summary>
        /// Both canvases are found in Init and are enabled only while the form is shown.
        /// </summary>
        private Canvas _dynamicCanvas;
        private Canvas _staticCanvas;

        /// <summary>
        /// 设置限时礼包本地数据
        /// </summary>
        private void CheckLimitGiftData() {
            //0-9，则为0，10-19则为1,20-29则为2以此类推
            int index = (int)_playerData.PlayerLevelMute / 10 + _playerData.GetLimitGiftRebornIndex();//限时礼包个数
            if (index > 0) {
                // Every entry added in this pass gets the same timestamp from
                // GameConst.SwitchUTCTime.
                int utcNow = GameConst.SwitchUTCTime( DateTime.Now);
                // On the first run both lists get index entries, and each level entry is (i+1)*10
                // plus ReincarnationLevel*10000. With ReincarnationLevel 1 and index 2 the entries
                // are 10010 and 10020. The two lists always grow together, so they keep the same
                // length.
                if (_playerData.LimitGiftTimeList == null) {
                    _playerData.LimitGiftTimeList = new List<int>(1);
                    _playerData.LimitGiftLevelList = new List<int>(1);
                    for (int i = 0; i < index; i++) {
                        _playerData.LimitGiftTimeList.Add(utcNow);
                        _playerData.LimitGiftLevelList.Add((i + 1) * 10 + _playerData.ReincarnationLevel * 10000);
                    }
                } else {
                    int count = 0;
                    int current = _playerData.LimitGiftLevelList.Count;
                    // On later runs index is recomputed without the reborn index, so only
                    // completed tens of levels count.
                    index = (int)_playerData.PlayerLevelMute / 10;
                    if (_playerData.IsReincarnation) {
                        if (index > 0) {
                            // The last stored level splits into its reincarnation (value / 10000)
                            // and its step ((value % 10000) / 10). Stored 10020 with
                            // ReincarnationLevel 1 and index 4 gives step 2 and count 2, which
                            // adds 10030 and 10040. A zero or different stored reincarnation adds
                            // index entries starting from step 0.
                            int lastLevel = _playerData.LimitGiftLevelList[current - 1];
                            int lastReincarnation = lastLevel / 10000;
                            if (lastReincarnation > 0 && _playerData.ReincarnationLevel == lastReincarnation) {
                                int levelId = (lastLevel % 10000) / 10;
                                count = index - levelId;
                                AddLimitGiftData(count, utcNow, levelId);
                            } else {
                                count = index;
                                AddLimitGiftData(count, utcNow, 0);
                            }
                        }
                    } else {
                        // Without reincarnation, one entry is added per missing ten levels. Index
                        // 4 with two entries stored adds steps 3 and 4, that is 30 and 40 plus
                        // ReincarnationLevel*10000. A count of zero or less adds nothing.
                        count = index - _playerData.LimitGiftTimeList.Count;
                        AddLimitGiftData(count, utcNow, current);
                    }
                }                
            }
        }

        /// <summary>
        /// Appends count pairs with steps levelId+1 through levelId+count; a count of zero or less
        /// leaves both lists unchanged.
        /// </summary>
        private void AddLimitGiftData(int count, int utcTime, int levelId) {
            for (int i = 0; i < count; i++) {
                _playerData.LimitGiftTimeList.Add(utcTime);
                _playerData.LimitGiftLevelList.Add((levelId + i + 1) * 10 + _playerData.ReincarnationLevel * 10000);
            }
        }

        /// <summary>
        /// 隐藏限时礼包按钮
        /// </summary>
        void HideLimitGift() {
            this.LimitGiftButton.SetActive(false);
        }

        /// <summary>
        /// 初始化各个限时礼包数据
        /// </summary>
        public void InitLimitGift(JsonData rewardJson) {
            // The array is sized to the config key count and zeroed. Reward entries are copied by
            // position up to the shorter of the two lengths, and null entries stay 0.
            int count = LimitGiftConfig.GetKeys().Length;
            LimitGiftReward = new int[count];
            for (int i = 0; i < count; i++) {
                LimitGiftReward[i] = 0;
            }
            // The button is hidden before UpdateLimitGiftShow hands the flags to the
            // LimitGiftItem.
            HideLimitGift();
            if (rewardJson != null) {
                for (int i = 0; i < LimitGiftReward.Length; i++) {
                    if (i < rewardJson.Count) {
                        if (rewardJson[i] != null) {
                            LimitGiftReward[i] = (int)rewardJson[i];
                        }
                    } else {
                        break;
                    }
                }
            }
            UpdateLimitGiftShow();
        }
        public void UpdateLimitGiftPay() {
            // The fund button is hidden before every pay-info request, and GetFundInfo shows it
            // again only when the reply allows.
            _fundBtn.gameObject.SetActive(false);
            if (SingletonObject<UIGotoManager>.Instance.CheckLvOpenOnly(UnlockCheckType.FirstPay)) {
                // The unlock check is the same as for first pay; while it fails, no request is
                // made and the fund button stays hidden.
                ConnectServer.Instance.GetPayInFo(PayInfoType.Normal, GetLimitGiftPayInFo);
            }
        }

        /// <summary>
        /// On code 0, element 6 is the first-pay flag, handled as in GetPayFirstInFo, and element 7
        /// is the limit-gift reward list. GetFundInfo runs for every code, but it reads elements 8
        /// and 9 only on code 0.
        /// </summary>
        private void GetLimitGiftPayInFo(int code, JsonData jsonStr) {
            switch (code) {
                case 0:
                    this._isPayFirst = (int)jsonStr[6] == 1;
                    this.ButtonFirstPay.SetActive(!this._isPayFirst);
                    this._playerData.HaveFirstPay = this._isPayFirst;
                    //限时礼包
                    this.InitLimitGift(jsonStr[7]);
                    break;
            }
            GetFundInfo(code, jsonStr);
        }

        /// <summary>
        /// 显示不同阶段的限时礼包
        /// </summary>
        public void UpdateLimitGiftShow() {
            // LimitGiftButton must carry a LimitGiftItem. LimitGiftReward is null until
            // InitLimitGift has run.
            LimitGiftItem item = LimitGiftButton.GetComponent<LimitGiftItem>();
            item.UpdateGiftState(LimitGiftReward);
        }
        #endregion

        #region world boss
        [SerializeField]
        private GameObject ButtonComRade;
        [SerializeField]
        private BossButton _bossButton;
        #endregion

        [SerializeField]
        private OnLineRewardItem _onLineReward;

        [SerializeField]
        private DefenceButton _defendHomeButton;

        /// <summary>
        /// 在线奖励的显示控制
        /// </summary>
        private void UpdateOnlineRewardShow() {
            // Nothing happens outside LevelNormal mode.
            if (!GameManager.Instance.IsInGameMode(GameMode.LevelNormal)) {
                return;
            }
            if (_playerData.HasOnlineReward) {
                // A hidden reward button is shown only while the flex menu is out, and its timer
                // is refreshed either way.
                if (!_onLineReward.CacheGameObject.activeSelf) {
                    _onLineReward.CacheGameObject.SetActive(ButtonFlexControl.Instance.FlexOut);
                }
                _onLineReward.RefreshTimeAndObj();
            } else {
                // Once the reward is gone, the handler detaches from both events, removes the
                // button from the flex layout, destroys it and hands over to the power-up check.
                GameManager.Instance.OnGameModeChanged -= UpdateOnlineRewardShow;
                OnEnterMainForm -= UpdateOnlineRewardShow;
                _onLineReward.GetComponent<FlexButton>().RemoveFlex();
                Destroy(_onLineReward.CacheGameObject);
                StartCheckPowerUpButtonActive();
            }
        }

        private void StartCheckPowerUpButtonActive() {
            // UpdatePowerUpInfo stays on OnEnterMainForm until it succeeds.
            OnEnterMainForm += UpdatePowerUpInfo;
            UpdatePowerUpInfo();
        }

        private void UpdatePowerUpInfo() {
            // The button is shown at level 10 or more when no online reward remains, and the check
            // then unsubscribes; below that it is hidden again on each form entry.
            if (_playerData.PlayerLevel >= 10 && !_playerData.HasOnlineReward) {
                PowerUpButton.SetActive(true);
                OnEnterMainForm -= UpdatePowerUpInfo;
                return;
            }
            PowerUpButton.SetActive(false);
        }

        public void UpdatePlayerVip() {
            // PlayerVip is read fresh from DataManager, and the VIP-dependent ring buttons are
            // re-evaluated.
            this.VipText.text = DataManager.Instance.PlayerData.PlayerVip.ToString();
            UpdateRingButton();
        }

        [Space(2)]
        public GameObject BindAccount;

        public void UpdateShowBindButton(bool show) {
            this.BindAccount.SetActive(show);
            // Hiding also removes the button from the flex layout; BindAccount is expected to
            // carry a FlexButton here.
            if (!show) {
                BindAccount.GetComponent<FlexButton>().RemoveFlex();
            }
        }
        [SerializeField]
        private GameObject _resourceRecoveryBtn;

        /// <summary>
        /// 是否显示资源找回按钮
        /// </summary>
        /// <param name="show"></param>
        public void UpdateShowResourceRecoveryBtn(bool show) {
            // Hiding also removes the button from the flex layout when it carries a FlexButton.
            this._resourceRecoveryBtn.SetActive(show);
            if (!show) {
                FlexButton flexBtn=_resourceRecoveryBtn.GetComponent<FlexButton>();
                if (flexBtn!=null)
                {
                    flexBtn.RemoveFlex();
                }                
            }
        }

        [SerializeField]
        private GameObject _fundBtn;
        private void GetFundInfo(int code, JsonData jsonStr) {
            // Below the ShowLv of SysOpenLvConfig entry 24, the fund button stays hidden whatever
            // the reply says.
            if (SysOpenLvConfig.Get(24).ShowLv > DataManager.Instance.PlayerData.PlayerLevel) {
                UpdateFundBtn(false);
            } else {
                switch (code) {
                    case 0:
                        // Element 8 picks the state. A value of 0 shows the button. A value of 1
                        // shows it when element 9 is null or holds at least one 0, so [1,1,0]
                        // shows it and [1,1,1] hides it. Other values and non-zero codes leave the
                        // button unchanged.
                        int temMonth = (int)jsonStr[8];
                        JsonData reward = jsonStr[9];
                        if (temMonth == 0) {
                            //没领取
                            UpdateFundBtn(true);
                        }
                        if (temMonth == 1) {
                            if (reward == null) {
                                UpdateFundBtn(true);
                            } else {
                                bool tem = true;
                                for (int i = 0; i < reward.Count; i++) {
                                    if ((int)reward[i] == 0) {
                                        tem = false;
                                    }
                                }
                                UpdateFundBtn(!tem);
                            }
                        }
                        break;
                }
            }
        }

        public void UpdateFundBtn(bool show)
        {
            // Hiding also removes the button from the flex layout when it carries a FlexButton.
            _fundBtn.gameObject.SetActive(show);
            if (!show)
            {
                FlexButton flexBtn = _fundBtn.GetComponent<FlexButton>();
                if (flexBtn != null)
                {
                    flexBtn.RemoveFlex();
                }
            }
        }

        /// <summary>
        /// Once an account is bound, this handler detaches. Before that, a pending payment-success
        /// flag is consumed and opens the register form once per flag.
        /// </summary>
        private void ShowBindForm() {
            if (ServerData.AccountHava) {
                OnEnterMainForm -= ShowBindForm;
            } else {
                if (PayControl.Instance.SuccessPop) {
                    PayControl.Instance.SuccessPop = false;
                    UIManager.Instance.ShowForm(UIFormId.UIRegisterForm);
                }
            }
        }

        [SerializeField]
        private Text _royalGiftText;

        [SerializeField]
        private Transform _shrinkBtn;

        [SerializeField]
        private GameObject _sevenDayButton;

        [SerializeField]
        private KingBattleBtn _kingBattleBtn;

        public GameObject PowerUpButton;

        public GameObject RingButton;
        public GameObject LimitTrumpButton;
        /// <summary>
        /// Until ActiveArtifactSuit is complete, both buttons are hidden and the check stays on
        /// OnEnterMainForm. After that it detaches, but UpdatePlayerLevel and UpdatePlayerVip still
        /// call it. RingButton shows while VIP is below GameConfigConfig entry 147. Otherwise
        /// LimitTrumpButton shows when VIP is below entry 148 and level is at least entry 149.
        /// </summary>
        private void UpdateRingButton() {
            if (TutorialManager.Instance.IsTutorialComplete(TutorialSection.ActiveArtifactSuit)) {
                OnEnterMainForm -= UpdateRingButton;
                bool canShow = _playerData.PlayerVip < GameConfigConfig.Get(147).Value;
                RingButton.SetActive(canShow);
                if (!canShow) {
                    LimitTrumpButton.SetActive(
                        _playerData.PlayerVip < GameConfigConfig.Get(148).Value &&
                        !(_playerData.PlayerLevel < GameConfigConfig.Get(149).Value));
                } else {
                    LimitTrumpButton.SetActive(false);
                }
            } else {
                RingButton.SetActive(false);
                LimitTrumpButton.SetActive(false);
            }
        }

        /// <summary>
        /// 更新玩家名字
        /// </summary>
        public void UpdatePlayerName() {
            this.NameText.text = this._playerData.PlayerName;
        }

        /// <summary>
        /// 更新战斗力
        /// </summary>
        public void UpdateCombatPower() {
            this.CombatPowerText.text =  PlayerController.Instance.CombatPower + "";
        }

        /// <summary>
        /// 更新经验条
        /// </summary>
        public void UpdateExp() {
            // 250 experience with MaxExp 1000 gives a fill of 0.25 and the text "250/1000". A
            // MaxExp of 0 makes the float division give an infinite or NaN fill amount.
            long current = (long)this._playerData.PlayerExp;
            this.ExpBar.fillAmount = (float)current / PlayerController.Instance.MaxExp;
            this.ExpText.text = string.Concat(current,"/", PlayerController.Instance.MaxExp);
        }

        /// <summary>
        /// Runs only while the form is in front and its raycaster is enabled. The first block needs
        /// level progress complete and a mode change allowed. It starts ChallengeBoss1,
        /// ChallengeBoss2 or ChallengeBoss3Again behind a loading form and returns, and each of
        /// those callbacks opens the battle list. Later blocks start ChangeEquipment, Intensity and
        /// ActiveArtifactSuit when their own prerequisites hold.
        /// </summary>
        private void CheckTutorial() {
            if (this._isInForm && this.FormRaycaster.enabled) {
                if (LevelManager.Instance.IsLevelProgressComplete() && GameManager.Instance.CanChangeMode(false)) {
                    if (TutorialManager.Instance.HasTutorial(TutorialSection.ChallengeBoss1) && TutorialManager.Instance.IsTutorialComplete(TutorialSection.StartGame)) {
                        TutorialManager.Instance.Clear();
                        UIManager.Instance.ClearPopUpForm();
                        ShowForm(UIFormId.UILoadingForm);
                        TutorialManager.Instance.LoadTutorial(TutorialSection.ChallengeBoss1, 1, () => { ShowForm(UIFormId.UIBattleListForm); });
                        return;
                    } else if (TutorialManager.Instance.HasTutorial(TutorialSection.ChallengeBoss2) && DataManager.Instance.PlayerData.PlayerLevelId == 2) {
                        TutorialManager.Instance.Clear();
                        UIManager.Instance.ClearPopUpForm();
                        ShowForm(UIFormId.UILoadingForm);
                        TutorialManager.Instance.LoadTutorial(TutorialSection.ChallengeBoss2, 1, () => { ShowForm(UIFormId.UIBattleListForm); });
                        return;
                    } else if (!TutorialManager.Instance.IsTutorialComplete(TutorialSection.DecomposEquipment)
                        && DataManager.Instance.PlayerData.PlayerLevelId >= 3) {
                        // This branch does not return, so the checks below can still start another
                        // section in the same call.
                        UIManager.Instance.ClearPopUpForm();
                        ShowForm(UIFormId.UILoadingForm);
                        TutorialManager.Instance.LoadTutorial(TutorialSection.DecomposEquipment, 1, () => { this.CloseForm(); this.ShowForm(UIFormId.UIRoleForm); });
                    }
                    if (TutorialManager.Instance.IsTutorialComplete(TutorialSection.Intensity)
                        && TutorialManager.Instance.HasTutorial(TutorialSection.ChallengeBoss3Again)) {
                        TutorialManager.Instance.Clear();
                        UIManager.Instance.ClearPopUpForm();
                        ShowForm(UIFormId.UILoadingForm);
                        TutorialManager.Instance.LoadTutorial(TutorialSection.ChallengeBoss3Again, 1, () => { ShowForm(UIFormId.UIBattleListForm); });
                        return;
                    }
                }
                // ChangeEquipment needs ChallengeBoss1 complete, no tutorial running and a level
                // id above 1. Its callback closes this form and opens the role form.
                if (!TutorialManager.Instance.IsTutorialComplete(TutorialSection.ChangeEquipment) 
                    && !TutorialManager.Instance.IsTutorialing && TutorialManager.Instance.IsTutorialComplete(TutorialSection.ChallengeBoss1) && DataManager.Instance.PlayerData.PlayerLevelId > 1) {
                    UIManager.Instance.ClearPopUpForm();
                    ShowForm(UIFormId.UILoadingForm);
                    TutorialManager.Instance.LoadTutorial(TutorialSection.ChangeEquipment, 1, () => { this.CloseForm(); this.ShowForm(UIFormId.UIRoleForm); });
                }
                // Intensity follows DecomposEquipment and starts without a loading form.
                if (!TutorialManager.Instance.IsTutorialComplete(TutorialSection.Intensity)
                    && TutorialManager.Instance.IsTutorialComplete(TutorialSection.DecomposEquipment)) {
                    TutorialManager.Instance.LoadTutorial(TutorialSection.Intensity, 1, () => { this.CloseForm(); this.ShowForm(UIFormId.UIIntensityForm); });
                }
                // Suit activation needs Intensity done, a mode change allowed, exactly two normal
                // forms showing and a level id above 3.
                if (!TutorialManager.Instance.IsTutorialComplete(TutorialSection.ActiveArtifactSuit)
                    && TutorialManager.Instance.IsTutorialComplete(TutorialSection.Intensity) && GameManager.Instance.CanChangeMode(false)
                    && UIManager.Instance.GetNormalShowFormCount() == 2 && DataManager.Instance.PlayerData.PlayerLevelId > 3) { 
                    // The first role is tested against the first suit id of its occupation. If
                    // that suit is already active, the section is only marked complete. Otherwise
                    // the tutorial's callback also unsubscribes CheckTutorial from wave changes.
                    if (!DataManager.Instance.PlayerData.RolesData[0].IsSuitActive(RoleClassConfig.Get((int)DataManager.Instance.PlayerData.RolesData[0].RoleOccupation).SuitID[0])) {
                        UIManager.Instance.ClearPopUpForm();
                        TutorialManager.Instance.LoadTutorial(TutorialSection.ActiveArtifactSuit, 1, () => {
                            _playerData.OnPlayerWaveChanged -= CheckTutorial;
                            ShowForm(UIFormId.UIArtifactForm, UIArtifactForm.ArtifactType.Suit);
                        });
                    } else {
                        TutorialManager.Instance.CompleteSection(TutorialSection.ActiveArtifactSuit);
                    }
                }
            }
        }

        /// <summary>
        /// This single cached three-second wait is reused by every loop pass.
        /// </summary>
        private readonly WaitForSeconds _onForSeconds = new WaitForSeconds(3);
        /// <summary>
        /// 低于50级时，定时检测当前身上有没有更好装备，没有则出新装备引导。
        /// </summary>
        private IEnumerator CheckBetterEquipment() {
            // The loop ends once the player reaches level 50. Each pass waits a frame, checks,
            // then waits three seconds. StopAllCoroutines in OnFormCover or OnFormDiscover ends it
            // early.
            while (DataManager.Instance.PlayerData.PlayerLevel < 50) {
                yield return null;
                CheckEquip();
                yield return this._onForSeconds;
            }
        }

        private void CheckEquip() {
            // While the form is in front, the controller checks for better equipment once
            // ChangeEquipment is done and no tutorial is running. While it is not, any open
            // replace-equipment form is closed.
            if (this._isInForm) {
                if (!TutorialManager.Instance.IsTutorialing && TutorialManager.Instance.IsTutorialComplete(TutorialSection.ChangeEquipment)) {
                    PlayerController.Instance.CheckBetterEquipment();
                }
            } else {
                BaseForm equipForm = UIManager.Instance.GetShowForm(UIFormId.UIReplaceEquipForm);
                if (equipForm != null) {
                    this.CloseForm(UIFormId.UIReplaceEquipForm);
                }
            }
        }

        #region achievement 成就

        [SerializeField]
        private GameObject _achievementPanel;
        [SerializeField]
        private Text _achievementTittle;
        [SerializeField]
        private Text _achievementProgree;
        [SerializeField]
        private Text _achievementRewards;
        [SerializeField]
        private AsynchronousImage _achievementIcon;
        [SerializeField]
        private GameObject _finishParticle;
        [SerializeField]
        private GameObject _recieveParticle;
        [SerializeField]
        private GameObject _finishGuide;

        /// <summary>
        /// Holds the config of the current achievement. It stays null until InitAchievementInfo
        /// runs, and SetFinishGuideVisible checks it before use.
        /// </summary>
        private MainQuestConfig _achievementConfig;
        /// <summary>
        /// True once progress reaches the target. It lets CheckMainAchievement skip the server
        /// request and makes the button claim the reward.
        /// </summary>
        private bool achievementCanRecieve;
        /// <summary>
        /// Set when the player follows the jump link and reset when the achievement id changes;
        /// while set, the before-finish guide stays hidden.
        /// </summary>
        private bool achievementChecked;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first jump click always passes the one-second gate.
        /// </summary>
        private DateTime _lastClickTime;

        private void CheckMainAchievement() {
            // Nothing happens outside LevelNormal mode or before the achievement feature unlocks.
            if (!GameManager.Instance.IsInGameMode(GameMode.LevelNormal) || !SingletonObject<UIGotoManager>.Instance.CheckLvOpenOnly(UnlockCheckType.MainAchievement)) {
                return;
            }
            if (DataManager.Instance.PlayerData.AchievementId > 0 && MainQuestConfig.GetDictionary().ContainsKey(DataManager.Instance.PlayerData.AchievementId)) {
                // A claimable achievement is shown from cached state with its finish particle,
                // without asking the server again.
                if (achievementCanRecieve) {
                    SetAchievementPanelVisible(true);
                    _finishParticle.SetActive(true);
                    return;
                }
                ConnectServer.Instance.GetAchievementInfo(DataManager.Instance.PlayerData.AchievementId, AchievementInfoServerBack);
            } else {
                // With no valid achievement id, the panel hides and this check detaches from both
                // the form-entry and level-change events.
                SetAchievementPanelVisible(false);
                OnEnterMainForm -= CheckMainAchievement;
                _playerData.OnPlayerLevelChanged -= CheckMainAchievement;
            }
        }

        private void AchievementInfoServerBack(int code, JsonData data) {
            // A non-zero code hides the panel and shows the error tip; an empty reply changes
            // nothing.
            if (code != 0) {
                SetAchievementPanelVisible(false);
                //获取系统错误信息
                ErrorCode.ErrorTip(code);
            } else {
                if (data != null && data.Count > 0) {
                    InitAchievementInfo(data);
                }
            }
        }

        private void InitAchievementInfo(JsonData data) {
            // Element 0 of the reply is the achievement id and element 1 is the progress. Null
            // data gives id 0, which takes the hide path below before element 1 is read.
            int id = data == null ? 0 : (int)data[0];
            if (id != DataManager.Instance.PlayerData.AchievementId) {
                achievementChecked = false;
            }
            DataManager.Instance.PlayerData.AchievementId = id;
            if (DataManager.Instance.PlayerData.AchievementId <= 0) {
                SetAchievementPanelVisible(false);
                OnEnterMainForm -= CheckMainAchievement;
                _playerData.OnPlayerLevelChanged -= CheckMainAchievement;
                return;
            }

            int progress = data[1] == null ? 0 : (int)data[1];
            _achievementConfig = MainQuestConfig.Get(DataManager.Instance.PlayerData.AchievementId);
            int totalProgress = _achievementConfig.TargetNum;
            // Completion is judged against the raw target, before the display conversion below.
            achievementCanRecieve = progress >= totalProgress;
            // For ShowTarget 1 the display becomes 0/1 or 1/1.
            if (_achievementConfig.ShowTarget == 1) {//关卡
                progress = achievementCanRecieve ? 1 : 0;
                totalProgress = 1;
            } else if (_achievementConfig.TargetId == 69) {//章节通关
                // For TargetId 69, progress and target are stage codes split by
                // GetChapterAndStage. The target shows as its stage within its chapter, and
                // progress counts only when mode and chapter match, otherwise 0. Progress 20012
                // and target 20015 in a chapter whose FirstStageID is 10 show 2/5.
                int[] progessId = GetChapterAndStage(progress);
                int[] totalProgessId = GetChapterAndStage(totalProgress);
                totalProgress = totalProgessId[2];
                if (progessId[0] != totalProgessId[0] || progessId[1] != totalProgessId[1]) {
                    progress = 0;
                } else {
                    progress = progessId[2];
                }
            }
            _achievementTittle.text = _achievementConfig.Name;
            // A completed achievement shows the green complete text; otherwise the coloured
            // progress over the total is shown, all inside parentheses.
            _achievementProgree.text = string.Format("({0})", achievementCanRecieve ? string.Format(GameConst.StringGreenContent, GameConst.StringComplete) : GameConst.GetStrSubColor(achievementCanRecieve, progress) + "/" + totalProgress);
            // The reward is a JSON string, and only its first entry is shown. Elements 0 and 1
            // build the item whose icon is displayed, and element 2 is the formatted amount.
            JsonData temData = JsonMapper.ToObject(_achievementConfig.Reward)[0];
            BaseItem item = ItemTransformer.TransformItem((int)temData[0], (int)temData[1]);
            _achievementRewards.text = NumberFormater.FormatNumber(long.Parse(temData[2].ToString()));
            _achievementIcon.SetImage(item.ItemIconId, 0);

            SetAchievementPanelVisible(true);
            _finishParticle.SetActive(achievementCanRecieve);
            SetFinishGuideVisible(true);
        }

        /// <summary>
        /// Acts only when the feature is unlocked, an id and config exist and the mode is
        /// LevelNormal; otherwise the guide keeps its current state. The guide then shows when
        /// value is true, no tutorial runs, and either the reward is claimable with AfterFinger
        /// set, or it is unclaimed and not yet visited with BeforeFinger set.
        /// </summary>
        void SetFinishGuideVisible(bool value) {
            if (SingletonObject<UIGotoManager>.Instance.CheckLvOpenOnly(UnlockCheckType.MainAchievement)
                && DataManager.Instance.PlayerData.AchievementId > 0 && _achievementConfig != null
                && GameManager.Instance.IsInGameMode(GameMode.LevelNormal)) {
                _finishGuide.SetActive(value && !TutorialManager.Instance.IsTutorialing
                    && ((achievementCanRecieve && _achievementConfig.AfterFinger) || (!achievementChecked && !achievementCanRecieve && _achievementConfig.BeforeFinger)));
            }
        }

        public void AchievementBtnOnClick() {
            // When the reward is claimable, touch is locked and the reward is requested. Otherwise
            // the click jumps to the config's JumpTo page at most once per second, marks the
            // achievement as visited and hides the guide.
            if (achievementCanRecieve) {
                DisableFormTouch();
                ConnectServer.Instance.GetAchievementRewards(DataManager.Instance.PlayerData.AchievementId, AchievementRewardsServerBack);
            } else if ((DateTime.Now - _lastClickTime).TotalSeconds > 1) {
                SingletonObject<UIGotoManager>.Instance.ShowForm((GoToPage)_achievementConfig.JumpTo);
                achievementChecked = true;
                SetFinishGuideVisible(false);
                _lastClickTime = DateTime.Now;
            }
        }

        private void AchievementRewardsServerBack(int code, JsonData data) {
            EnableFormTouch();
            // On error the tip is shown and the achievement is checked again.
            if (code != 0) {
                ErrorCode.ErrorTip(code);
                CheckMainAchievement();
            } else {
                // Turning the particle off and then on restarts its effect on each claim.
                _recieveParticle.SetActive(false);
                _recieveParticle.SetActive(true);
                // Each reply key is optional: "z" refreshes tokens, "d" adds items and "n" carries
                // the next achievement's info.
                if (data.Keys.Contains("z")) {
                    InventoryManager.Instance.RefreshServerToken(data["z"]);
                }
                if (data.Keys.Contains("d")) {
                    InventoryManager.Instance.AddItemByJson(data["d"], true);
                }
                // The id advances to the config's Next before "n" is read, so InitAchievementInfo
                // compares the reply's id against Next.
                DataManager.Instance.PlayerData.AchievementId = _achievementConfig.Next;
                if (data.Keys.Contains("n")) {
                    InitAchievementInfo(data["n"]);
                }                
            }
        }

        private void SetAchievementPanelVisible(bool value, bool refresh = false) {
            // The panel is visible only when asked for, in LevelNormal mode and with the feature
            // unlocked.
            value = value && GameManager.Instance.IsInGameMode(GameMode.LevelNormal) && SingletonObject<UIGotoManager>.Instance.CheckLvOpenOnly(UnlockCheckType.MainAchievement);
            _achievementPanel.SetActive(value);
            if (value && refresh) {
                CheckMainAchievement();
            }
            // A hidden panel also turns the claim particle off.
            if (!value) {
                _recieveParticle.SetActive(false);
            }
        }

        /// <summary>
        /// Splits a stage code into {mode, chapter Id, stage within chapter}: mode is code / 10000
        /// and the stage index is code % 10000 - 1. Chapters are scanned from key 1 upward while
        /// FirstStageID is at most the index, and the last match wins; with no match, chapter and
        /// stage stay 0. For 20015, mode is 2 and the index is 14; if key 2 starts at 10 and the
        /// next chapter scanned starts above 14, the result is key 2's Id and stage 5.
        /// </summary>
        private int[] GetChapterAndStage(int totalStage) {
            int statge = totalStage % 10000 - 1;
            Dictionary<int, ChapterConfig> dic = ChapterConfig.GetDictionary();
            int mode = totalStage / 10000;
            int chapterId = 0;
            int chapterStage = 0;
            for (int i = 1; i < dic.Count; i++) {
                if (statge >= dic[i].FirstStageID) {
                    chapterId = dic[i].Id;
                    chapterStage = statge - dic[i].FirstStageID + 1;
                } else {
                    break;
                }
            }
            return new int[]{ mode, chapterId, chapterStage };
        }

        #endregion

        private void InitRoyalMailText() {
            // The royal mail label is set once from a constant.
            _royalGiftText.text = GameConst.StringRoyalMailText;
        }
    }
}
