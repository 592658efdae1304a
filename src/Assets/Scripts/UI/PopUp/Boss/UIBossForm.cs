/*
 * Lobby form for one activity boss, looked up from ActivityBossManager by the int id passed as the
 * first show parameter. OnFormShow syncs the auto-enter and auto-revive toggles from the progress,
 * draws boss, top-player and own stats, loads or shows the boss model, and starts three
 * once-per-second timers for time left, damage bonus and revive cooldown. The toggles write
 * straight back into the progress. When the revive cooldown ends with auto-enter on, or when a
 * paid cooldown clear succeeds, the form enters the fight itself. Every server request except the
 * unfreeze sent from OnFormShow disables touch until its callback re-enables it.
 */
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Asynchronous;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Boss
{
    /// <summary>
    /// Listeners are added once in Init, and every handler reads _bossProgress, which OnFormShow
    /// assigns and OnFormHide leaves set.
    /// </summary>
    public class UIBossForm : BaseForm
    {
        /// <summary>
        /// These two toggles mirror IsAutoEnter and IsAutoRevive on the progress, and changing
        /// either one writes that flag directly.
        /// </summary>
        [Space(10f)] [SerializeField] private Toggle _autoEnterToggle;

        [SerializeField] private Toggle _autoReviveToggle;

        [SerializeField] private Image _startImage;

        [SerializeField] private Text _reviveCdText;
        
        /// <summary>
        /// Shown once the boss model is displayed, and hidden again in OnFormHide.
        /// </summary>
        [SerializeField] private GameObject _modleImageGameObject;

        [Header("Boss")] [SerializeField] private Text _lastTimeText, _bossNameAndLevelText;

        [SerializeField] private Image _bossHpImage;

        [SerializeField] private Text _bossHpText;

        [Header("TopPlayer")] 
        [SerializeField] private AsynchronousImage _topPlayerAvatarImage;

        [SerializeField] private Text _topPlayerNameText, _topPlayerDamageText;

        [Header("MyData")] [SerializeField] private Text _myRankText, _myDamageText;

        [Header("DamageAddtion")] [SerializeField] private Text _damageTimeText;

        [SerializeField] private Image _addtionImage;

        private BossProgress _bossProgress;

        public override void Init()
        {
            // Registered once for the form's lifetime rather than per show, so adding them again
            // in OnFormShow would fire each handler twice.
            base.Init();
            _autoEnterToggle.onValueChanged.AddListener(AutoEnterChange);
            _autoReviveToggle.onValueChanged.AddListener(AutoReviveChange);
        }

        private void AutoReviveChange(bool isOn)
        {
            _bossProgress.IsAutoRevive = isOn;
        }
        
        private void AutoEnterChange(bool isOn)
        {
            _bossProgress.IsAutoEnter = isOn;
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // The first parameter must be a boxed int, and GetBossProgress must return a progress
            // for it because the result is used directly.
            _bossProgress =
                 MonoBehaviourSingleton<ActivityBossManager>.Instance.GetBossProgress(
                    (int) param[0]);
            // These assignments fire the Init listeners only when the value changes, and the
            // listeners then write the same value back into the progress.
            _autoEnterToggle.isOn = _bossProgress.IsAutoEnter;
            _autoReviveToggle.isOn = _bossProgress.IsAutoRevive;
            Refresh();
            // When the boss model is not loaded yet, it is preloaded and shown from OnEnemyDownd.
            // Otherwise it is shown now.
            if (MonoBehaviourSingleton<EnemyManager>.Instance.GetBossGameObject(_bossProgress.CurrentBossData.GetBossId()) == null)
            {
                MonoBehaviourSingleton<EnemyManager>.Instance.PreloadBoss(
                                            _bossProgress.CurrentBossData.GetBossId(), OnEnemyDownd);
            }
            else
            {
                ShowMonster();
            }
            // With auto-revive on during cooldown and at least 10 of token item 9002, a cooldown
            // clear is requested without disabling touch. With fewer tokens, the progress's
            // auto-revive flag is switched off.
            if (_bossProgress.IsAutoRevive && _bossProgress.IsInCd())
            {
                if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, 10))
                {
                    ConnectServer.Instance.GetBossUnFreeze((int)_bossProgress.BossServerId, OnReviveBack);
                }
                else
                {
                    _bossProgress.IsAutoRevive = false;
                }
            }
        }

        private void OnEnemyDownd(int monsterId)
        {
            // The monster id is ignored, and the model is shown only if FormRaycaster is enabled
            // when the preload finishes.
            if (FormRaycaster.enabled)
            {
                ShowMonster();
            }
        }

        private void ShowMonster()
        {
            MonoBehaviourSingleton<ModelMaker>.Instance.ShowWorldBossModel(_bossProgress.CurrentBossData.GetBossId(),
            _bossProgress.CurrentBossData.GetShowTransInfo());
            _modleImageGameObject.SetActive(true);
        }

        private void OnReviveBack(int code, LitJson.JsonData jsonData)
        {
            // Reply to the unfreeze sent from OnFormShow. Code 0 refreshes tokens from "z", zeroes
            // the revive time and has the progress request boss data again, while other codes are
            // only logged. Touch was not disabled for this request, so it is not re-enabled here.
            if (code == 0)
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
                _bossProgress.PlayerData.UpdateReviveTime(0f);
                _bossProgress.RequestBossData();
            }
            else
            {
                Debug.Log(code);
            }
        }

        public override void OnFormHide()
        {
            // Stops all three timers and removes the displayed boss model.
            base.OnFormHide();
            CancelInvoke();
            _modleImageGameObject.SetActive(false);
            MonoBehaviourSingleton<ModelMaker>.Instance.DestoryMonster();
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            RefreshToggle();
        }
        
        private void RefreshToggle()
        {
            // A toggle that disagrees with the progress flag is flipped by a synthetic click,
            // which fires onValueChanged and writes the matching value back.
            if (_autoEnterToggle.isOn != _bossProgress.IsAutoEnter)
            {
                _autoEnterToggle.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            }
            if (_autoReviveToggle.isOn != _bossProgress.IsAutoRevive)
            {
                _autoReviveToggle.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            }
            // Auto-revive during cooldown tries to buy a clear with 10 of token 9002, and the
            // result goes to OnClearCdBack. Without enough tokens, isOn = false clears the flag
            // through AutoReviveChange and the pay form opens.
            if (_bossProgress.IsAutoRevive && _bossProgress.IsInCd())
            {
                if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, 10))
                {
                    DisableFormTouch();
                    ConnectServer.Instance.GetBossUnFreeze((int)_bossProgress.BossServerId, OnClearCdBack);
                }
                else
                {
                    _autoReviveToggle.isOn = false;
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPayForm);
                }
            }
        }

        private void Refresh()
        {
            // Cancels every pending invoke first, so calling Refresh again does not stack timers.
            // Each timer then runs at once and every second until it cancels itself, and the
            // timers are found by name string.
            CancelInvoke();
            InvokeRepeating("RefreshTimeText", 0, 1);
            InvokeRepeating("RefreshDamageAdditionText", 0, 1);
            InvokeRepeating("RefreshReviveCdText", 0, 1);
            _bossNameAndLevelText.text = _bossProgress.CurrentBossData.GetNameAndLevelText();
            _bossHpImage.fillAmount = _bossProgress.CurrentBossData.GetBossHpPercent();
            _bossHpText.text = _bossProgress.CurrentBossData.IsBossDead()
                ? GameConst.StringBossHasDead
                : _bossProgress.CurrentBossData.GetBossHpText();

            _topPlayerAvatarImage.SetImage(_bossProgress.RankTopPlayerData.GetAvatarId());
            _topPlayerNameText.text = (string) _bossProgress.RankTopPlayerData.Name;
            _topPlayerDamageText.text = NumberFormater.FormatNumber((long)_bossProgress.RankTopPlayerData.Damage);
            // Rank is shown only when the player has dealt damage and has a positive rank. For
            // example, damage 0 with rank 5, or damage 300 with rank 0, both show StringEmpty.
            _myRankText.text = (long) _bossProgress.PlayerData.TotalDamage > 0 &&
                               (int) _bossProgress.PlayerData.RankId > 0
                ? _bossProgress.PlayerData.RankId.ToString()
                : GameConst.StringEmpty;
            _myDamageText.text = NumberFormater.FormatNumber((long)_bossProgress.PlayerData.TotalDamage);
        }

        private void RefreshTimeText()
        {
            _lastTimeText.text = _bossProgress.CurrentBossData.GetTimeText();
            // Stops ticking once the boss reports closed, leaving the last text written.
            if (_bossProgress.CurrentBossData.IsBossClose())
            {
                CancelInvoke("RefreshTimeText");
            }
        }

        private void RefreshReviveCdText()
        {
            _reviveCdText.text = _bossProgress.PlayerData.GetReviveCdText();
            // On the first tick with no player cooldown, this timer stops itself. If auto-enter is
            // on, it either tips that the activity ended or enters the fight when the boss is open
            // and the progress is not in cooldown. Otherwise nothing further happens until Refresh
            // runs again.
            if (!_bossProgress.PlayerData.IsCoolDown())
            {
                CancelInvoke("RefreshReviveCdText");
                if (_bossProgress.IsAutoEnter)
                {
                    if (_bossProgress.IsBossEnd())
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringActivityEnd);
                    }
                    else if (_bossProgress.IsOpen() && !_bossProgress.IsInCd())
                    {
                        DisableFormTouch();
                        // Touch stays disabled, and EnableFormTouch is handed to EnterBoss as its
                        // callback.
                        MonoBehaviourSingleton<ActivityBossManager>.Instance.EnterBoss(
                            (int) _bossProgress.BossServerId, EnableFormTouch);
                    }
                }
            }
        }

        private void RefreshDamageAdditionText()
        {
            _damageTimeText.text = _bossProgress.PlayerData.GetTimeText();
            // Stops once the bonus is no longer active, and OnBossDamageAddtionBack restarts it
            // after a purchase.
            if (!_bossProgress.PlayerData.IsAddition())
            {
                CancelInvoke("RefreshDamageAdditionText");
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            // Buttons are matched by GameObject name string, so renaming one in the prefab
            // disconnects it.
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Rank":
                    if (_bossProgress.IsBossEnd())
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringActivityEnd);
                    }
                    else
                    {
                        DisableFormTouch();
                        ConnectServer.Instance.GetBossRecord((int) _bossProgress.BossServerId,
                            OnBossRankBack);
                    }
                    break;
                case "Reward":
                    _bossProgress.ShowRewardForm();
                    break;
                case "Start":
                    // Checks run in this order: activity ended, boss dead, progress in revive
                    // cooldown (a confirm dialog offers a paid clear), then CheckIsBossOpen before
                    // entering. Only the first matching case acts.
                    if (_bossProgress.IsBossEnd())
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringActivityEnd);
                    }
                    else if (_bossProgress.CurrentBossData.IsBossDead())
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringBossHasDead);
                    }
                    else if (_bossProgress.IsInCd())
                    {
                        ShowForm(UIFormId.UISimpleConfirmForm,
                            GameConst.StringBossReviveTips,
                            GameConst.StringConfirm, GameConst.StringCancel,
                            (System.Action) (() =>
                            {
                                // The paid clear needs 10 of token item 9002, otherwise the pay
                                // form opens. Success goes through OnClearCdBack, which may enter
                                // the fight automatically.
                                if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002, 10))
                                {
                                    DisableFormTouch();
                                    ConnectServer.Instance.GetBossUnFreeze((int)_bossProgress.BossServerId,
                                        OnClearCdBack);
                                }
                                else
                                {
                                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPayForm);
                                }
                            }), null);
                    }
                    else if (CheckIsBossOpen())
                    {
                        DisableFormTouch();
                        MonoBehaviourSingleton<ActivityBossManager>.Instance.EnterBoss(
                            (int) _bossProgress.BossServerId, EnableFormTouch);
                    }
                    break;
                case "AddBuff":
                    // Buying the bonus needs an open, living boss and then 20 of token 9002. When
                    // tokens are short, the obtain form for that token opens instead.
                    if (CheckIsBossOpen())
                    {
                        if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002,
                            20))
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
                    }
                    break;
            }
        }

        private bool CheckIsBossOpen()
        {
            // Returns true only for a boss that is open, not ended and not dead. Each failure
            // shows its own tip, and the 'not open' tip covers both closed and ended.
            if (!_bossProgress.IsOpen() || _bossProgress.IsBossEnd())
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringBossNotOpen);
                return false;
            }
            if (_bossProgress.CurrentBossData.IsBossDead())
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringBossHasDead);
                return false;
            }
            return true;
        }

       

        private void OnBossDamageAddtionBack(int code, LitJson.JsonData jsonData)
        {
            EnableFormTouch();
            // Success refreshes tokens from "z", adds 60 to the bonus time and restarts the bonus
            // timer. The timer is cancelled first so two repeating calls never run together.
            if (code == 0)
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
                _bossProgress.PlayerData.UpdateDamgageTime(_bossProgress.PlayerData.AdditionTime + 60);
                CancelInvoke("RefreshDamageAdditionText");
                InvokeRepeating("RefreshDamageAdditionText", 0, 1f);
            }
            else
            {
                Debug.LogError(code);
            }
        }

        private void OnBossRankBack(int code, LitJson.JsonData jsonData)
        {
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

        private void OnClearCdBack(int code, LitJson.JsonData jsonData)
        {
            // Touch is re-enabled before the code is examined.
            EnableFormTouch();
            switch (code)
            {
                case 0:
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
                    _bossProgress.PlayerData.UpdateReviveTime(0f);
                    // After a successful clear, with auto-enter on and the boss open, touch is
                    // disabled again while EnterBoss runs.
                    if (_bossProgress.IsAutoEnter && _bossProgress.IsOpen())
                    {
                        DisableFormTouch();
                        MonoBehaviourSingleton<ActivityBossManager>.Instance.EnterBoss(
                            (int) _bossProgress.BossServerId, EnableFormTouch);
                    }
                    break;
                // Code 810 opens the pay form, and any other nonzero code is only logged.
                case 810:
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIPayForm);
                    break;
                default:
                    Debug.LogError(code);
                    break;
            }
        }
    }
}
