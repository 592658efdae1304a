/*
 * In-battle HUD for home defence, driven by the progress object in DefendHomeManager. It shows
 * remaining versus total enemy troops, the time left, the player's rank and score, a damage-buff
 * timer, the auto-revive toggle, PK on and off buttons, and short elite and boss alerts. Values
 * are refreshed by one-second Invoke repeats started in OnFormShow and stopped in OnFormHide. Rank
 * and buff requests go to ConnectServer with form touch disabled until their callbacks turn it
 * back on. Init hooks main-form enter and exit to touch, and manager events to the alerts.
 * OnFormShow assumes a non-null progress.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Forms.Main;
using LitJson;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.DefendHome
{
    public class UIDefenceFightForm : BaseFormWithDynamicObjects
    {
        [SerializeField]
        [Space(10)]
        private Image _defenceHpImage;
        [SerializeField]
        private Text _defenceHpText;
        [SerializeField]
        private Text _lastTimeText;
        [SerializeField]
        private Toggle _autoReviveToggle;

        [SerializeField]
        private Text _myRankText;
        [SerializeField]
        private Text _myScoreText;
        [SerializeField]
        private GameObject _pkOnButtonGameObject;
        [SerializeField]
        private GameObject _pkOffButtonGameObject;

        [SerializeField]
        private Text _additionText;
        [SerializeField]
        private GameObject _additionCostGameObject;

        /// <summary>
        /// Total troops from DefendConfig for the progress Level. If the level has no entry it
        /// keeps its previous value, which is 0 before any match.
        /// </summary>
        private int _totalEnemyTroops;

        public GameObject DefendEliteTips;
        public GameObject DefendBossTips;

        public override void Init()
        {
            base.Init();
            UIMainForm UIMain = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm) as UIMainForm;
            // Touch on this form follows the main form: enabled on entering it and disabled on
            // leaving it.
            UIMain.OnEnterMainForm += EnableFormTouch;
            UIMain.OnExitMainForm += DisableFormTouch;
            MonoBehaviourSingleton<DefendHomeManager>.Instance.OnDefendEliteAppear += ShowDefendElite;
            MonoBehaviourSingleton<DefendHomeManager>.Instance.OnDefendBossAppear += ShowDefendBoss;
            


        }

        private void AutoReviveChange(bool isOn)
        {
            MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsAutoRevive = isOn;
        }



        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // isOn is set before the listener is added, so this initial sync doesn't write back to
            // the progress. Each show adds the listener once, and OnFormHide removes all
            // listeners.
            _autoReviveToggle.isOn = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsAutoRevive;
            if (DefendConfig.GetDictionary().ContainsKey(MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().Level))
            {
                _totalEnemyTroops = DefendConfig.Get(MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().Level).Data;
            }
            
            _autoReviveToggle.onValueChanged.AddListener(AutoReviveChange);
            SwitchPkButton();
            Refresh();
        }

        private void SwitchPkButton()
        {
            _pkOnButtonGameObject.SetActive(!MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.IsKillingMode);
            _pkOffButtonGameObject.SetActive(MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.IsKillingMode);
        }

        private void Refresh()
        {
            CancelInvoke();
            // Clears every running repeat, including the buff timer, then updates time and score
            // immediately and every second after.
            InvokeRepeating("RefreshTimeText", 0, 1);
            // An active buff hides the cost and starts its timer; otherwise the cost shows and the
            // timer text is blank.
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.IsAddition())
            {
                _additionCostGameObject.SetActive(false);
                InvokeRepeating("RefreshAdditionText", 0, 1);
            }
            else
            {
                _additionCostGameObject.SetActive(true);
                _additionText.text = string.Empty;
            }
        }

        private void RefreshTimeText()
        {
            _defenceHpText.text = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().LeftEnemyTroops + "/" + _totalEnemyTroops;
            // Fill fraction is remaining / total troops; for example, 30 left of 120 gives 0.25.
            _defenceHpImage.fillAmount = (float)MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().LeftEnemyTroops / _totalEnemyTroops;
            _lastTimeText.text = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().GetTimeText();

            // The rank appears only when both score and RankId are positive; otherwise the empty
            // string from GameConst is shown.
            _myRankText.text = (int)MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.Score > 0 && (int)MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.RankId > 0 ? MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.RankId.ToString() : GameConst.StringEmpty;
            _myScoreText.text = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.Score.ToString();
            // Once the round ends, polling stops and the last values stay on screen.
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsEnd())
            {
                CancelInvoke("RefreshTimeText");

            }
        }

        private void RefreshAdditionText()
        {
            _additionText.text = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.GetAdditionTimeText();

            // When the buff runs out, the cost reappears, the text is cleared and this repeat
            // cancels itself.
            if (!MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.IsAddition())
            {
                _additionCostGameObject.SetActive(true);
                _additionText.text = string.Empty;
                CancelInvoke("RefreshAdditionText");
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            CancelInvoke();
            _autoReviveToggle.onValueChanged.RemoveAllListeners();
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            RefreshToggle();
        }

        private void RefreshToggle()
        {
            // When the toggle and the stored flag disagree, a simulated click flips the toggle
            // through the normal UI path. The listener then writes the now-matching value back.
            if (_autoReviveToggle.isOn != MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().IsAutoRevive)
            {
                _autoReviveToggle.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Rank":
                    // Touch stays off until OnDefenceRankBack runs, which blocks repeated
                    // requests.
                    DisableFormTouch();
                    ConnectServer.Instance.GetDefendRecord(OnDefenceRankBack);
                    break;
                    case "AddBuff":
                    // When the inventory check on token 9002 fails, the obtain form for that token
                    // opens instead of a server request.
                    if(MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9002,20))
                    {
                        DisableFormTouch();
                        ConnectServer.Instance.GetDefendInspire(OnDefenceDamageAddtionBack);

                    }
                    else
                    {
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));


                    }


                    break;
                case "Exit":
                    // Confirming clears pop-ups, closes this form and exits defence; cancel has no
                    // action.
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm, GameConst.StringConfirmExit, GameConst.StringConfirm, GameConst.StringCancel,
                        new Action(() =>
                        {
                            MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
                            CloseForm();
                            MonoBehaviourSingleton<DefendHomeManager>.Instance.ExitDefenceDirectly();
                        }),
                        null);
                    break;
                case "PKON":
                    // Turning PK on or off always does the same four steps: set the flag, swap the
                    // buttons, set killing mode on the controller and clear its current target.
                    MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.IsKillingMode = true;
                    SwitchPkButton();
                    MonoBehaviourSingleton<PlayerController>.Instance.EnableKillingMode(true);

                    MonoBehaviourSingleton<PlayerController>.Instance.ResetTarget(null);

                    break;
                case "PKOFF":
                    MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.IsKillingMode = false;
                    SwitchPkButton();
                    MonoBehaviourSingleton<PlayerController>.Instance.EnableKillingMode(false);
                    MonoBehaviourSingleton<PlayerController>.Instance.ResetTarget(null);

                    break;
            }
        }

        /// <summary>
        /// On code 0 the rank form opens with the server data; any other code is only logged.
        /// </summary>
        private void OnDefenceRankBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            switch (code)
            {
                case 0:
                    ShowForm(UIFormId.UIDefenceRankForm, jsonData);
                    break;
                default:
                    Debug.LogError(code);
                    break;
            }
        }

        private void OnDefenceDamageAddtionBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            switch (code)
            {
                case 0:
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonData["z"]);
                    // Refreshes tokens from the reply's "z" field, adds 60 to the current
                    // AdditionTime, hides the cost and restarts the buff timer from scratch.
                    MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.UpdateDamgageTime(MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.AdditionTime+60);
                    _additionCostGameObject.SetActive(false);
                    CancelInvoke("RefreshAdditionText");
                    InvokeRepeating("RefreshAdditionText", 0, 1);
                    break;
                default:
                    Debug.LogError(code);
                    break;
            }
        }

        /// <summary>
        /// Only re-enables touch and logs non-zero codes.
        /// </summary>
        private void OnBossRankBack(int code, JsonData jsonData)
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


        void ShowDefendElite()
        {
            DefendEliteTips.SetActive(true);
            StartCoroutine( HideEliteOrBossTip(DefendEliteTips) );
        }

        void ShowDefendBoss()
        {
            DefendBossTips.SetActive(true);
            StartCoroutine(HideEliteOrBossTip(DefendBossTips));

        }

        /// <summary>
        /// Hides the alert one second later. Each event starts its own coroutine, so an earlier one
        /// can hide a later alert early.
        /// </summary>
        IEnumerator HideEliteOrBossTip(GameObject obj)
        {
            yield return new WaitForSeconds(1f);
            obj.SetActive(false);
        }
    }
}
