/*
 * Drives a Unity popup for a timed defence event. It shows the level, remaining enemy troops,
 * countdowns and ranking, plus four toggles that mirror flags on the progress object held by
 * DefendHomeManager. On show it subscribes to OnDefenceInfoChanged and requests the info; the
 * handler reveals the panel, copies the flags into the toggles and restarts three one-second
 * timers. Paid actions and buttons call ConnectServer with callbacks, and most of them disable
 * form touch until the callback re-enables it. OnFormHide unsubscribes, cancels every timer and
 * clears the monster models, so show and hide calls must pair.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.Tips;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.DefendHome
{
    public class UIDefenceForm : BaseForm
    {
        [Space(10)]
        [SerializeField]
        private Toggle _autoEnterToggle;

        [SerializeField]
        private Toggle _autoReviveToggle;

        [SerializeField]
        private Toggle _skipEliteToggle;

        [SerializeField]
        private Toggle _skipBossToggle;

        [SerializeField]
        private Image _startImage;

        [SerializeField]
        private Text _reviveCdText;

        [SerializeField]
        private Text _lastTimeText;

        [SerializeField]
        private Text _defenceLevelText;

        [SerializeField]
        private Text _enemyTroopsText;

        [SerializeField]
        private Image _enemyTroopsImage;

        /// <summary>
        /// Read from DefendConfig for the current level in UpdateDefenceInfo and used as the
        /// denominator of the troop text and fill bar.
        /// </summary>
        private int _totalEnemyTroops;

        [Header("TopPlayer")]
        [SerializeField]
        private AsynchronousImage _topPlayerAvatarImage;

        [SerializeField]
        private Text _topPlayerNameText;

        [SerializeField]
        private Text _topPlayerScoreText;

        [Header("MyData")]
        [SerializeField]
        private Text _myRankText;

        [SerializeField]
        private Text _myScoreText;

        [Header("DamageAddtion")]
        [SerializeField]
        private Text _damageTimeText;

        [SerializeField]
        private Image _addtionImage;

        /// <summary>
        /// Hidden in OnFormShow and shown again only when UpdateDefenceInfo runs after the info
        /// request answers.
        /// </summary>
        public GameObject PanelInfoTransform;

        /// <summary>
        /// Read by RefreshBossModels in place of the id that the preload callback passes in.
        /// </summary>
        private int[] _monsterIds;

        /// <summary>
        /// Toggles write one way into the progress flags. When UpdateDefenceInfo sets isOn, Unity
        /// raises onValueChanged on a change, which writes the same value back.
        /// </summary>
        public override void Init()
        {
            base.Init();
            _autoEnterToggle.onValueChanged.AddListener(AutoEnterChange);
            _autoReviveToggle.onValueChanged.AddListener(AutoReviveChange);
            _skipEliteToggle.onValueChanged.AddListener(SkipEliteChange);
            _skipBossToggle.onValueChanged.AddListener(SkipBossChange);
        }

        /// <summary>
        /// Only the stored flag changes here. The paid server requests that the flags trigger are
        /// sent from RefreshToggle.
        /// </summary>
        private void AutoReviveChange(bool isOn)
        {
            MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsAutoRevive = isOn;
        }

        private void AutoEnterChange(bool isOn)
        {
            MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsAutoEnter = isOn;
        }

        private void SkipEliteChange(bool isOn)
        {
            MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsSkipElite = isOn;
        }

        private void SkipBossChange(bool isOn)
        {
            MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsSkipBoss = isOn;
        }

        /// <summary>
        /// The handler is attached before GetDefendInfo so that an info event raised during or
        /// after the request reaches UpdateDefenceInfo. The panel stays hidden until then.
        /// </summary>
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            MonoBehaviourSingleton<DefendHomeManager>.Instance.OnDefenceInfoChanged += UpdateDefenceInfo;
            PanelInfoTransform.SetActive(false);
            MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().GetDefendInfo();
        }

        /// <summary>
        /// Asks for a preload only for ids whose boss lookup returns non-null, each with
        /// RefreshBossModels as callback. It then refreshes once straight away with a dummy id of
        /// 0.
        /// </summary>
        private void ShowBossModels(int[] monsterIds)
        {
            for (int i = 0; i < monsterIds.Length; i++)
            {
                if (MonoBehaviourSingleton<EnemyManager>.Instance.GetBossGameObject(monsterIds[i]) != null)
                {
                    MonoBehaviourSingleton<EnemyManager>.Instance.PreloadBoss(monsterIds[i], RefreshBossModels);
                }
            }
            RefreshBossModels(0);
        }

        /// <summary>
        /// Draws only while the form's canvas is enabled, so a preload callback that lands while
        /// the canvas is off changes nothing.
        /// </summary>
        private void RefreshBossModels(int monsterid)
        {
            if (FormCanvas.enabled)
            {
                MonoBehaviourSingleton<ModelMaker>.Instance.ShowDefenceMonster(_monsterIds);
            }
        }

        /// <summary>
        /// Runs on every OnDefenceInfoChanged. For example, a config Data of 500 and
        /// LeftEnemyTroops of 125 give "125/500" and a fill of 0.25. The toggle assignments fire
        /// the listeners, which store the same flags again.
        /// </summary>
        private void UpdateDefenceInfo()
        {
            if (!PanelInfoTransform.activeSelf)
            {
                PanelInfoTransform.SetActive(true);
            }
            _autoEnterToggle.isOn = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsAutoEnter;
            _autoReviveToggle.isOn = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsAutoRevive;
            _skipEliteToggle.isOn = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsSkipElite;
            _skipBossToggle.isOn = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsSkipBoss;
            _totalEnemyTroops = DefendConfig.Get(MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().Level).Data;
            _defenceLevelText.text = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().Level.ToString();
            _enemyTroopsText.text = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().LeftEnemyTroops + "/" + _totalEnemyTroops;
            _enemyTroopsImage.fillAmount = (float)MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().LeftEnemyTroops / (float)_totalEnemyTroops;
            // Restarts the timers and ranking view for the new data.
            Refresh();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Unsubscribing here stops info events from reaching a hidden form. It also keeps a
            // second OnFormShow from adding a duplicate handler.
            MonoBehaviourSingleton<DefendHomeManager>.Instance.OnDefenceInfoChanged -= UpdateDefenceInfo;
            // Stops all three repeating refresh timers at once.
            CancelInvoke();
            MonoBehaviourSingleton<ModelMaker>.Instance.ClearDefenceMonsters();
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            // Rechecks the toggles and paid options each time the form becomes visible again.
            RefreshToggle();
        }

        /// <summary>
        /// First brings each toggle in line with its stored flag by simulating a click, which flips
        /// isOn and raises onValueChanged. Then, for each paid flag still set, it checks the
        /// balance of token 9002 (10 for revive, 20 for elite, 30 for boss) and sends the server
        /// request. When the balance is short, it clears the flag and opens the pay form instead.
        /// With several flags set, the requests go out back to back.
        /// </summary>
        private void RefreshToggle()
        {
            if (_autoEnterToggle.isOn != MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsAutoEnter)
            {
                // A click inverts isOn only when the toggle is active and interactable. Otherwise
                // the toggle and the flag stay apart.
                _autoEnterToggle.OnPointerClick(new PointerEventData(EventSystem.current));
            }
            if (_autoReviveToggle.isOn != MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsAutoRevive)
            {
                _autoReviveToggle.OnPointerClick(new PointerEventData(EventSystem.current));
            }
            if (_skipEliteToggle.isOn != MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsSkipElite)
            {
                _skipEliteToggle.OnPointerClick(new PointerEventData(EventSystem.current));
            }
            if (_skipBossToggle.isOn != MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsSkipBoss)
            {
                _skipBossToggle.OnPointerClick(new PointerEventData(EventSystem.current));
            }
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsAutoRevive)
            {
                if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, 10uL))
                {
                    DisableFormTouch();
                    ConnectServer.Instance.GetDefendUnFreeze(OnClearCdBack);
                }
                else
                {
                    // One statement clears the stored flag and the toggle. The toggle change fires
                    // AutoReviveChange, which writes false once more.
                    _autoReviveToggle.isOn = (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsAutoRevive = false);
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPayForm);
                }
            }
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsSkipElite)
            {
                if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, 20uL))
                {
                    DisableFormTouch();
                    // Elite and boss skips share this callback and differ only in the first
                    // argument.
                    ConnectServer.Instance.GetDefendSkip(2, 1, SkipEliteOrBossBack);
                }
                else
                {
                    _skipEliteToggle.isOn = (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsSkipElite = false);
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPayForm);
                }
            }
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsSkipBoss)
            {
                if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, 30uL))
                {
                    DisableFormTouch();
                    ConnectServer.Instance.GetDefendSkip(3, 1, SkipEliteOrBossBack);
                }
                else
                {
                    _skipBossToggle.isOn = (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsSkipBoss = false);
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPayForm);
                }
            }
        }

        /// <summary>
        /// Only re-enables touch and logs a non-zero code. Unlike the other callbacks, it does not
        /// refresh the token balance from the response.
        /// </summary>
        private void SkipEliteOrBossBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            switch (code)
            {
                case 0:
                    break;
                default:
                    Debug.LogError(code);
                    break;
            }
        }

        /// <summary>
        /// CancelInvoke comes first so that repeated info updates do not stack duplicate timers.
        /// Each timer fires at once (delay 0) and then every second until it cancels itself.
        /// </summary>
        private void Refresh()
        {
            CancelInvoke();
            InvokeRepeating("RefreshTimeText", 0f, 1f);
            InvokeRepeating("RefreshDamageAdditionText", 0f, 1f);
            InvokeRepeating("RefreshReviveCdText", 0f, 1f);
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().DefenceOpen())
            {
                _topPlayerAvatarImage.SetImage(MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().RankTopPlayerData.GetAvatarId());
                _topPlayerNameText.text = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().RankTopPlayerData.Name;
                _topPlayerScoreText.text = NumberFormater.FormatNumber((long)MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().RankTopPlayerData.Damage);
                // The rank shows only when both score and RankId are positive. A score of 0 with
                // rank 5, for example, leaves the text empty.
                _myRankText.text = ((MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.Score > 0 && MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.RankId > 0) ? MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.RankId.ToString() : GameConst.StringEmpty);
                _myScoreText.text = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.Score.ToString();
            }
            else
            {
                // With the event closed, the ranking area falls back to zero and empty values.
                ResetData();
            }
        }

        /// <summary>
        /// Clears the top-player and own-ranking display, with avatar id 0 and zero scores.
        /// </summary>
        private void ResetData()
        {
            _topPlayerAvatarImage.SetImage(0);
            _topPlayerNameText.text = GameConst.StringEmpty;
            _topPlayerScoreText.text = NumberFormater.FormatNumber(0L);
            _myRankText.text = GameConst.StringEmpty;
            _myScoreText.text = 0.ToString();
        }

        /// <summary>
        /// A null progress returns without cancelling, so the timer keeps polling until data exists
        /// or CancelInvoke runs.
        /// </summary>
        private void RefreshTimeText()
        {
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress() == null)
            {
                return;
            }
            _lastTimeText.text = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().GetTimeText();
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsEnd())
            {
                // Cancels only this timer, so the last time text stays on screen.
                CancelInvoke("RefreshTimeText");
            }
        }

        /// <summary>
        /// Updates the revive countdown. When the player cooldown ends, it stops itself, and if
        /// auto-enter is on it either tips that the activity ended or enters the battle. It enters
        /// only when the event is open and the progress-level IsInCd is false, which is a separate
        /// check from PlayerData.IsCoolDown.
        /// </summary>
        private void RefreshReviveCdText()
        {
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress() == null)
            {
                return;
            }
            _reviveCdText.text = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.GetReviveText();
            if (!MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.IsCoolDown())
            {
                CancelInvoke("RefreshReviveCdText");
                if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsAutoEnter)
                {
                    if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsEnd())
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringActivityEnd);
                    }
                    else if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().DefenceOpen() && !MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsInCd())
                    {
                        // Touch stays disabled until EnterDefendHome invokes EnableFormTouch.
                        DisableFormTouch();
                        MonoBehaviourSingleton<DefendHomeManager>.Instance.EnterDefendHome(EnableFormTouch);
                    }
                }
            }
        }

        /// <summary>
        /// Stops once the damage bonus is no longer active. OnDefenceDamageAddtionBack restarts it
        /// after a purchase.
        /// </summary>
        private void RefreshDamageAdditionText()
        {
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress() == null)
            {
                return;
            }
            _damageTimeText.text = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.GetTimeText();
            if (!MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.IsAddition())
            {
                CancelInvoke("RefreshDamageAdditionText");
            }
        }

        /// <summary>
        /// Dispatches on the clicked GameObject's name, so these strings must match the names in
        /// the form's hierarchy.
        /// </summary>
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            string name = button.name;
            if (name != null)
            {
                switch (name)
                {
                    case "Close":
                        CloseForm();
                        break;
                    case "Rank":
                        if (CheckIsDefenceOpen())
                        {
                            DisableFormTouch();
                            ConnectServer.Instance.GetDefendRecord(OnDefenceRankBack);
                        }
                        else
                        {
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringBossNotOpen);
                        }
                        break;
                    // While open, this fetches the same record as Rank but without disabling
                    // touch; OnDefenceRankBack still calls EnableFormTouch. While closed, it opens
                    // the reward form with no data.
                    case "Reward":
                        if (CheckIsDefenceOpen())
                        {
                            ConnectServer.Instance.GetDefendRecord(OnDefenceRankBack);
                        }
                        else
                        {
                            ShowForm(UIFormId.UIDefenceRewardForm);
                        }
                        break;
                    case "Start":
                        StartBattle();
                        break;
                    case "AddBuff":
                        if (CheckIsDefenceOpen())
                        {
                            // The bonus needs 20 of token 9002. A short balance opens the item
                            // obtain form for that token.
                            if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, 20uL))
                            {
                                DisableFormTouch();
                                ConnectServer.Instance.GetDefendInspire(OnDefenceDamageAddtionBack);
                            }
                            else
                            {
                                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
                            }
                        }
                        else
                        {
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringBossNotOpen);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Checks run in order: no progress, ended, in cooldown, open, and otherwise not open. The
        /// first match decides the outcome.
        /// </summary>
        private void StartBattle()
        {
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress() == null)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringBossNotOpen);
            }
            else if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsEnd())
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringActivityEnd);
            }
            else if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsInCd())
            {
                // The confirm action pays 10 of token 9002 to clear the cooldown. OnClearCdBack
                // then enters the battle if the event is open. Cancel passes null.
                ShowForm(UIFormId.UIMessageBox, GameConst.StringBossReviveTips, GameConst.StringConfirm, GameConst.StringCancel, (Action)delegate
                {
                    if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, 10uL))
                    {
                        DisableFormTouch();
                        ConnectServer.Instance.GetDefendUnFreeze(OnClearCdBack);
                    }
                    else
                    {
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPayForm);
                    }
                }, null);
            }
            else if (CheckIsDefenceOpen())
            {
                DisableFormTouch();
                MonoBehaviourSingleton<DefendHomeManager>.Instance.EnterDefendHome(EnableFormTouch);
            }
            else
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringBossNotOpen);
            }
        }

        /// <summary>
        /// A null-safe wrapper around DefenceOpen. A missing progress counts as closed.
        /// </summary>
        private bool CheckIsDefenceOpen()
        {
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress() == null)
            {
                return false;
            }
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().DefenceOpen())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// On success, the token balance is refreshed from the "z" field and the bonus time is
        /// extended by 60. An AdditionTime of 30, for example, becomes 90.
        /// </summary>
        private void OnDefenceDamageAddtionBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            switch (code)
            {
                default:
                    Debug.LogError(code);
                    break;
                case 0:
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
                    MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.UpdateDamgageTime(MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.AdditionTime + 60f);
                    // The timer may already have cancelled itself when the bonus lapsed, so it is
                    // restarted. Cancelling first avoids running two copies.
                    CancelInvoke("RefreshDamageAdditionText");
                    InvokeRepeating("RefreshDamageAdditionText", 0f, 1f);
                    break;
            }
        }

        /// <summary>
        /// On success, passes the raw response to the reward form to render. Any other code is only
        /// logged.
        /// </summary>
        private void OnDefenceRankBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            switch (code)
            {
                default:
                    Debug.LogError(code);
                    break;
                case 0:
                    ShowForm(UIFormId.UIDefenceRewardForm, jsonData);
                    break;
            }
        }

        /// <summary>
        /// Code 810 opens the pay form. Success refreshes the tokens, sets the revive time to 0
        /// and, if the event is still open, enters the battle at once.
        /// </summary>
        private void OnClearCdBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            switch (code)
            {
                default:
                    Debug.LogError(code);
                    break;
                case 810:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPayForm);
                    break;
                case 0:
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
                    MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.UpdateReviveTime(0f);
                    if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().DefenceOpen())
                    {
                        // Touch is disabled again right after the EnableFormTouch above, so it
                        // stays off until the enter callback runs.
                        DisableFormTouch();
                        MonoBehaviourSingleton<DefendHomeManager>.Instance.EnterDefendHome(EnableFormTouch);
                    }
                    break;
            }
        }
    }
}
