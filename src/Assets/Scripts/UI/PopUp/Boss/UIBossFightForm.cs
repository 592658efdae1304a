/*
 * In-fight overlay for the boss progress that the boss manager reports as the current fight, and
 * it closes itself at once when there is none. OnFormShow wires the HP bar to the progress's HP
 * events and starts repeating calls, once per second, that redraw the timer, rank, damage,
 * crazy-phase countdown and damage-bonus time. Button clicks send server requests for the rank
 * list or a bonus purchase, switch PK mode, or exit after a confirmation. OnFormHide cancels every
 * repeating call and detaches all handlers before it drops the progress reference, so each
 * successful show needs a matching hide.
 */
using System;
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Forms.Main;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Asynchronous;
using UnityEngine;
using UnityEngine.UI;
using GridLayoutGroup = UnityEngine.UI.GridLayoutGroup;

namespace Assets.Scripts.UI.PopUp.Boss
{
    /// <summary>
    /// Every refresh and click reads _bossProgress, which holds a progress from a successful
    /// OnFormShow until OnFormHide sets it to null.
    /// </summary>
    public class UIBossFightForm : BaseFormWithDynamicObjects
    {

        [Space(10f)] [SerializeField] private Image _bossHpImage;

        [SerializeField] private Text _bossHpText;

        [SerializeField] private GameObject _timePanel;

        [SerializeField] private Text _lastTimeText;

        [SerializeField] private Toggle _autoReviveToggle;

        [SerializeField] private Text _myDamageText;

        [SerializeField] private Text _myRankText;

        [SerializeField] private Text _additionText;

        [SerializeField] private GameObject _additionCostGameObject;

        [SerializeField] private GameObject _pkOnButtonGameObject;

        [SerializeField] private GameObject _pkOffButtonGameObject;

        /// <summary>
        /// Segmented HP bar that follows OnBossHpChange while subscribed and is snapped to server
        /// HP in RefreshHp.
        /// </summary>
        [SerializeField] private MultiHpBar _bossHpBar;

        /// <summary>
        /// Shown in place of _bossHpText while a limited-HP boss is in Dying status, and
        /// _crazyTimeText carries its countdown.
        /// </summary>
        [SerializeField] private GameObject _crazyState;

        [SerializeField] private Text _crazyTimeText;

        private BossProgress _bossProgress;

        public override void Init()
        {
            base.Init();
            UIMainForm uiMainForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm) as UIMainForm;
            uiMainForm.OnEnterMainForm += EnableFormTouch;
            uiMainForm.OnExitMainForm += DisableFormTouch;
        }

        private void AutoReviveChange(bool isOn)
        {
            // The flag is written straight onto the progress object, not kept on this form.
            _bossProgress.IsAutoRevive = isOn;
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _bossProgress =
                MonoBehaviourSingleton<ActivityBossManager>.Instance.CurrentFightBossProgress;
            // No fight in progress, so the form closes at once and no handlers or timers are
            // wired.
            if (_bossProgress == null)
            {
                CloseForm();
                return;
            }
            // World and multiplayer bosses get the PK buttons and the auto-revive toggle, and
            // guild bosses hide all three. Any other type leaves them as they were.
            switch (_bossProgress.BossType)
            {
                case AcivityBossType.WorldBoss:
                case AcivityBossType.MultiplayrBoss:
                    SwitchPkButton();
                    _autoReviveToggle.gameObject.SetActive(true);
                    // isOn is assigned before AddListener, so this initial sync does not call
                    // AutoReviveChange. OnFormHide removes the listener for these same two types,
                    // so adding it on each show does not stack.
                    _autoReviveToggle.isOn = _bossProgress.IsAutoRevive;
                    _autoReviveToggle.onValueChanged.AddListener(AutoReviveChange);
                    break;
                case AcivityBossType.GuildBoss:
                    _autoReviveToggle.gameObject.SetActive(false);
                    _pkOnButtonGameObject.SetActive(false);
                    _pkOffButtonGameObject.SetActive(false);
                    break;
            }
            InitHpBar();
            // When the damage bonus is already active, its purchase control is hidden and the
            // remaining time ticks every second. RefreshAdditionText stops itself once the bonus
            // lapses.
            if (_bossProgress.PlayerData.IsAddition())
            {
                _additionCostGameObject.SetActive(false);
                // InvokeRepeating looks methods up by name string, so renaming RefreshAdditionText
                // or Refresh silently stops these timers.
                InvokeRepeating("RefreshAdditionText", 0, 1f);
            }
            else
            {
                _additionCostGameObject.SetActive(true);
                _additionText.text = string.Empty;
            }
            // Refresh runs at once (delay 0) and then every second until OnFormHide cancels all
            // invokes.
            InvokeRepeating("Refresh", 0, 1f);
        }

        private void SwitchPkButton()
        {
            // Exactly one PK button is visible: the 'on' button while killing mode is off and the
            // 'off' button while it is on.
            _pkOnButtonGameObject.SetActive(!_bossProgress.PlayerData.IsKillingMode);
            _pkOffButtonGameObject.SetActive(_bossProgress.PlayerData.IsKillingMode);
        }

        private void InitHpBar()
        {
            // Subscriptions made here are removed either in RefreshHp, when a limited boss leaves
            // Alive, or in OnFormHide.
            switch (_bossProgress.CurrentBossData.HpType)
            {
                case BossHPType.Infinity:
                    _bossProgress.OnBossHpChange += _bossHpBar.ReduceHp;
                    // An infinite-HP boss has no real maximum, so both amounts passed to Init are
                    // ten times the main player's max HP. For example, MaxHp 2,500 gives 25,000.
                    long playerBaseHp = MonoBehaviourSingleton<PlayerController>.Instance.MainPlayer.MainPlayerStatus.MainAttribute.MaxHp*10;
                    _bossHpBar.Init(HpType.Infinity, 5, playerBaseHp, playerBaseHp, true);
                    break;
                case BossHPType.Limited:
                    // Only a living boss gets live HP updates. A Dying or Dead boss is drawn once
                    // from server data, with the last Init argument false.
                    if (_bossProgress.CurrentBossData.Status == BossStatus.Alive)
                    {
                        _bossProgress.OnBossHpChange += _bossHpBar.ReduceHp;
                        // OnRefreshBack lets RefreshHp resync the bar to server HP and notice when
                        // the boss leaves Alive.
                        _bossProgress.OnRefreshBack += RefreshHp;
                    }
                    _bossHpBar.Init(HpType.Finity, 5, _bossProgress.CurrentBossData.BossDamage,
                        (long) _bossProgress.CurrentBossData.GetMaxHp(),
                        _bossProgress.CurrentBossData.Status == BossStatus.Alive);
                    break;
            }
        }

        private void RefreshHp()
        {
            // Called through OnRefreshBack. For a limited boss it snaps the bar to the current
            // server HP. Once the boss is Dying, Dead or ActivityEnd, it detaches both handlers
            // and hides the HP image, so later HP events no longer move the bar. The Infinity
            // branch does nothing, because such bosses never subscribe RefreshHp.
            switch (_bossProgress.CurrentBossData.HpType)
            {
                case BossHPType.Infinity:
                    break;
                case BossHPType.Limited:
                    _bossHpBar.Refresh(_bossProgress.CurrentBossData.GetHp());
                    switch (_bossProgress.CurrentBossData.Status)
                    {
                        case BossStatus.Dying:
                        case BossStatus.Dead:
                        case BossStatus.ActivityEnd:
                            _bossProgress.OnBossHpChange -= _bossHpBar.ReduceHp;
                            _bossProgress.OnRefreshBack -= RefreshHp;
                            _bossHpBar.ActiveHpImage(false);
                            break;
                    }
                    break;
            }
        }

        private void Refresh()
        {
            // The time panel is hidden while GetTimeText returns null or empty.
            _timePanel.SetActive(!string.IsNullOrEmpty(_bossProgress.CurrentBossData.GetTimeText()));
            _lastTimeText.text = _bossProgress.CurrentBossData.GetTimeText();
            _myRankText.text = _bossProgress.PlayerData.RankId.ToString();
            _myDamageText.text = NumberFormater.FormatNumber((long)_bossProgress.PlayerData.TotalDamage);
            // Crazy time means a limited-HP boss in Dying status. In that state the HP text gives
            // way to the crazy-state panel and its countdown.
            var isInCrazyTime = _bossProgress.CurrentBossData.HpType == BossHPType.Limited &&
                                _bossProgress.CurrentBossData.Status == BossStatus.Dying;
            _bossHpText.gameObject.SetActive(!isInCrazyTime);
            _crazyState.SetActive(isInCrazyTime);
            if (isInCrazyTime)
            {
                RefreshCrazyTime();
            }
            else
            {
                _bossHpText.text = _bossProgress.CurrentBossData.GetBossHpText();
            }
        }

        private void RefreshAdditionText()
        {
            // On the first tick after the bonus ends, this restores the purchase control, clears
            // the text and cancels only its own repeating call, leaving Refresh running.
            _additionText.text = _bossProgress.PlayerData.GetAdditionTimeText();
            if (!_bossProgress.PlayerData.IsAddition())
            {
                _additionCostGameObject.SetActive(true);
                _additionText.text = string.Empty;
                CancelInvoke("RefreshAdditionText");
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // CancelInvoke with no argument stops every repeating call on this behaviour, both
            // Refresh and RefreshAdditionText.
            CancelInvoke();
            if (_bossProgress.BossType == AcivityBossType.WorldBoss || _bossProgress.BossType == AcivityBossType.MultiplayrBoss)
            {
                _autoReviveToggle.onValueChanged.RemoveAllListeners();
            }
            // Removing a handler that was never added, or that RefreshHp already removed, has no
            // effect on a C# event, so these removals run unconditionally.
            _bossProgress.OnBossHpChange -= _bossHpBar.ReduceHp;
            _bossProgress.OnRefreshBack -= RefreshHp;
            _bossProgress = null;
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            // Re-syncs the auto-revive toggle only for the two boss types that show it, because
            // the progress flag may have changed while this form was covered.
            if (_bossProgress.BossType == AcivityBossType.WorldBoss || _bossProgress.BossType == AcivityBossType.MultiplayrBoss)
            {
                RefreshToggle();
            }
        }

        private void RefreshToggle()
        {
            if (_autoReviveToggle.isOn != _bossProgress.IsAutoRevive)
            {
                // The toggle is flipped through OnPointerClick with a fresh left-button event
                // instead of by assigning isOn, so onValueChanged fires and AutoReviveChange
                // writes the now-matching value back. Unity's Toggle ignores the click when the
                // toggle is inactive or not interactable.
                _autoReviveToggle.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            // Buttons are matched by GameObject name, so renaming a button in the prefab
            // disconnects it from its case.
            switch (button.name)
            {
                case "Rank":
                    // Touch stays disabled until OnBossRankBack re-enables it, which blocks repeat
                    // requests while the call is pending.
                    DisableFormTouch();
                    ConnectServer.Instance.GetBossRecord((int)_bossProgress.BossServerId,
                        OnBossRankBack);
                    break;
                case "AddBuff":
                    // The bonus costs 20 of token item 9002. With fewer, the obtain form for that
                    // token opens and no request is sent.
                    if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, 20))
                    {
                        DisableFormTouch();
                        ConnectServer.Instance.GetBossInspire((int)_bossProgress.BossServerId,
                            OnBossDamageAddtionBack);
                    }
                    else
                    {
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm,
                            MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
                    }
                    break;
                case "Exit":
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(
                        UIFormId.UIConfirmForm,
                        GameConst.StringConfirmExit, GameConst.StringConfirm, GameConst.StringCancel, (Action) ExitBoss, null);
                    break;
                case "PKON":
                    // Killing mode is held in three places: the progress flag, the button pair and
                    // PlayerController. Each PK case updates all three and resets the current
                    // target to null.
                    _bossProgress.PlayerData.IsKillingMode = true;
                    SwitchPkButton();
                    MonoBehaviourSingleton<PlayerController>.Instance.EnableKillingMode(true); 
                    MonoBehaviourSingleton<PlayerController>.Instance.ResetTarget(null);
                    break;
                case "PKOFF":
                    _bossProgress.PlayerData.IsKillingMode = false;
                    SwitchPkButton();
                    MonoBehaviourSingleton<PlayerController>.Instance.EnableKillingMode(false); 
                    MonoBehaviourSingleton<PlayerController>.Instance.ResetTarget(null);
                    break;
            }
        }

        private void ExitBoss()
        {
            // Clears pop-ups and closes this form before the boss manager exits the fight.
            // RefreshCrazyTime also calls this when the dying countdown runs out.
            MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
            CloseForm();
            MonoBehaviourSingleton<ActivityBossManager>.Instance.ExitBossDirectly();
        }

        private void OnBossRankBack(int code, LitJson.JsonData jsonData)
        {
            // Touch is re-enabled for any reply code. Code 0 opens the rank form with the raw
            // JSON, and other codes are only logged.
            EnableFormTouch();
            if (code == 0)
            {
                ShowForm(UIFormId.UIBossRankForm, jsonData);
            }
            else
            {
                Debug.LogError(code);
            }
        }

        private void OnBossDamageAddtionBack(int code, LitJson.JsonData jsonData)
        {
            EnableFormTouch();
            if (code == 0)
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
                // Success refreshes token counts from the reply's "z" field, adds 60 to the bonus
                // time and hides the purchase control.
                _bossProgress.PlayerData.UpdateDamgageTime(_bossProgress.PlayerData.AdditionTime + 60);
                _additionCostGameObject.SetActive(false);
                // The running tick is cancelled before it restarts, so two repeating
                // RefreshAdditionText calls never run together.
                CancelInvoke("RefreshAdditionText");
                InvokeRepeating("RefreshAdditionText", 0, 1f);
            }
            else
            {
                Debug.LogError(code);
            }
        }

        private void RefreshCrazyTime()
        {
            // Counts down the Dying phase from GetBossDyingTime. A boss already Dead shows 0. When
            // the time reaches 0 or below first, the boss is marked Dead locally, a killed tip
            // appears and the fight is exited. For example, a time of -1 becomes 0 and the text
            // below is still written after ExitBoss.
            var time = _bossProgress.CurrentBossData.GetBossDyingTime();
            if (_bossProgress.CurrentBossData.Status == BossStatus.Dead)
            {
                time = 0;
            }
            else if (time <= 0)
            {
                time = 0;
                _bossProgress.CurrentBossData.Status = BossStatus.Dead;
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringBossHasBeKilled);
                ExitBoss();
            }
            // The GetFormatTimeMinSec result is wrapped in the red-content format and then placed
            // into the wait-for-death message.
            _crazyTimeText.text = string.Format(GameConst.StringWaitBossDead,
                string.Format(GameConst.StringRedContent, GameConst.GetFormatTimeMinSec(time)));
        }
    }
}
