/*
 * Shows the player's reincarnation state and lets them commit the next reincarnation. Showing or
 * uncovering the form calls ConnnectToServer, which disables touch and asks the server for
 * conditions. ConditionServerBack re-enables touch and, on code 0, runs FormInit. FormInit loads
 * the RebornConfig row for the current reincarnation level into _currentConfig, then fills the
 * three task bars, the attribute comparison, the rewards and the exp display. The Reborn button
 * opens a confirm panel, and Confirm commits to the server. RebornCommitBack applies the returned
 * items and player data, then requests the conditions again.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.PopUp.Artifact;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.Tools;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using ObscuredInt = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt;

namespace Assets.Scripts.UI.PopUp.Reborn {
    public class UIReBornForm : BaseForm {
        [SerializeField]
        private Image _rebornExpBall;
        [SerializeField]
        private Text _rebornExpNum;
        [SerializeField]
        private GetRebornExpPanel _expPanel;
        public Text CurrentLevel;
        public Text AttributeAgo;
        public Text AttributeAfter;
        public GameObject ConditionPanel;
        public GameObject RebornSurePanel;
        public ArtifactTaskBar[] Conditions;
        public Text[] RewardButtonText;
        public GameObject ConditionTips;
        public Text RebornTittle;
        public Text RebornContent;

        /// <summary>
        /// Config row for the current reincarnation level, assigned in FormInit. CurrentExp,
        /// NeedExp and the Reward and Reborn handlers read it, so they depend on a completed server
        /// reply.
        /// </summary>
        private RebornConfig _currentConfig;
        private float _currentExp;
        /// <summary>
        /// Rebuilt by InitRewards on each FormInit and handed by reference to the reward form.
        /// </summary>
        private List<BaseItem> _rewardsList = new List<BaseItem>();

        private int _currentRebornLv {
            get { return DataManager.Instance.PlayerData.ReincarnationLevel; }
        }

        /// <summary>
        /// Write-only. Opening the confirm panel also writes its title and content for the level
        /// the player would reach, current level plus one.
        /// </summary>
        private bool RebornSure {
            set {
                RebornSurePanel.SetActive(value);
                if (value) {
                    RebornTittle.text = string.Format(GameConst.StringCurrentRebornTittle, _currentRebornLv + 1);
                    RebornContent.text = string.Format(GameConst.StringCurrentRebornContent, _currentRebornLv + 1);
                }
            }
        }

        public float CurrentExp {
            get { return _currentExp; }
            set {
                _currentExp = value;
                // Fill is gathered exp over Cultivate, so 300 of 1200 gives 0.25. The text uses
                // the green format when ExpEnough holds and the red one otherwise, followed by "/"
                // and Cultivate.
                _rebornExpBall.fillAmount = _currentExp/_currentConfig.Cultivate;
                _rebornExpNum.text = string.Format(ExpEnough ? GameConst.StringGreenContent : GameConst.StringRedContent,
                    NumberFormater.FormatNumber((long) _currentExp))
                                     + "/"
                                     + NumberFormater.FormatNumber(_currentConfig.Cultivate);
            }
        }

        public bool ExpEnough {
            get { return NeedExp <= 0; }
        }

        public float NeedExp {
            // Floored at zero. With Cultivate 1200 and 1500 gathered it gives 0, which makes
            // ExpEnough true.
            get { return Mathf.Max(0, _currentConfig.Cultivate - _currentExp); }
        }

        /// <summary>
        /// Starts true and is recomputed only when a server reply carries key c, so before that
        /// tasks do not block Reborn.
        /// </summary>
        private bool _conditionEnough = true;

        public override void OnFormShow(params object[] param) {
            base.OnFormShow(param);
            // The confirm panel is closed on every show so it never opens before fresh server data
            // arrives.
            RebornSure = false;
            ConnnectToServer();
        }

        public override void OnFormHide() {
            base.OnFormHide();
            _expPanel.gameObject.SetActive(false);
        }

        public override void OnFormDiscover() {
            base.OnFormDiscover();
            ConnnectToServer();
        }

        public override void OnClick(GameObject o) {
            base.OnClick(o);
            switch (o.name) {
                case "Close":
                    CloseForm();
                    break;
                case "Reward":
                    // The preview uses the next config row, so when Id + 1 has no entry the
                    // max-level tip is shown instead.
                    if (RebornConfig.GetDictionary().ContainsKey(_currentConfig.Id + 1)) {
                        ShowForm(UIFormId.UIRebornRewardForm, RebornConfig.Get(_currentConfig.Id + 1), _rewardsList);
                    }
                    else {
                        TipControl.Instance.Tip_One(GameConst.StringMaxLevel, true);
                    }
                    break;
                case "Reborn":
                    // Checks run in this order: a next row must exist, then all tasks must be
                    // done, then exp must be enough. Only then does the confirm panel open.
                    if (RebornConfig.GetDictionary().ContainsKey(_currentConfig.Id + 1)) {
                        if (!_conditionEnough) {
                            TipControl.Instance.Tip_One(GameConst.StringTipTaskUndo, true);
                        }
                        else if (!ExpEnough) {
                            TipControl.Instance.Tip_One(GameConst.StringRebornExpNotEnough, true);
                        }
                        else {
                            RebornSure = true;
                        }                       
                    }
                    else {
                        TipControl.Instance.Tip_One(GameConst.StringMaxLevel, true);
                    }
                    break;
                case "Confirm":
                    // A successful commit changes the game mode, so nothing is sent unless
                    // CanChangeMode allows it. Touch then stays disabled until RebornCommitBack.
                    if (GameManager.Instance.CanChangeMode(true)) {
                        RebornSure = false;
                        DisableFormTouch();
                        ConnectServer.Instance.RebornCommit(RebornCommitBack);
                    }
                    break;
                case "Cancel":
                    RebornSure = false;
                    break;
                case "GetExp":
                    _expPanel.gameObject.SetActive(true);
                    _expPanel.Init(this);
                    break;
            }
        }

        private void FormInit(JsonData data) {
            CurrentLevel.text = _currentRebornLv.ToString();
            _currentConfig = RebornConfig.Get(_currentRebornLv);
            var condi = _currentConfig.Cond;
            _conditionEnough = true;
            // Each entry of key c is an array. Element 1 goes to the matching task bar together
            // with the config pair condi[2i] and condi[2i+1], and element 2 equal to 1 counts as
            // done. All three must be done for _conditionEnough to stay true.
            if (data.Keys.Contains("c")) {
                var data1 = data["c"];
                for (var i = 0; i < 3; i++) {
                    Conditions[i].Init(condi[i * 2], (int) data1[i][1], condi[2 * i + 1], UIFormId.UIReBornForm);
                    _conditionEnough &= ((int) data1[i][2] == 1);
                }
            }
            InitAttribute();
            InitRewards();
            // In key d, element 0 is parsed from text as a long into CurrentExp, which also
            // redraws the ball. Element 1 goes to the exp panel's LvExpCount.
            if (data.Keys.Contains("d")) {
                var jData = data["d"];
                CurrentExp = long.Parse(jData[0].ToString());
                _expPanel.LvExpCount = (int) jData[1];
            }
            // An exp panel that is already open is re-initialized so it reflects the new reply.
            if (_expPanel.gameObject.activeSelf) {
                _expPanel.Init(this);
            }
        }

        private void InitAttribute() {
            var agoAttris = _currentConfig.Data;
            var afterAttris = agoAttris;
            // Next-level attributes are used only when the dictionary holds more than current
            // level + 1 entries. Otherwise both texts show the current row.
            if (RebornConfig.GetDictionary().Count > _currentRebornLv + 1) {
                afterAttris = RebornConfig.Get(_currentRebornLv + 1).Data;
            }
            var currectAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(agoAttris);
            var nextAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(afterAttris);
            AttributeAgo.text = currectAttribute.ToStringWith0();
            AttributeAfter.text = nextAttribute.ToStringWith0();
            // Both pooled attribute objects are returned to the pool once their text has been
            // taken.
            currectAttribute.Recycle();
            nextAttribute.Recycle();
        }

        private void InitRewards() {
            var rewards = _currentConfig.Reward;
            _rewardsList.Clear();
            // Reward is a flat array of triples. A length of 7 gives two items, and the leftover
            // value is ignored.
            for (var i = 0; i < rewards.Length/3; i++) {
                _rewardsList.Add(ItemTransformer.TransformItem(rewards[i*3], rewards[i*3 + 1], rewards[i*3 + 2]));
            }
        }

        private void ConditionServerBack(int code, JsonData data) {
            EnableFormTouch();
            // Touch is re-enabled before the code check, so a failed reply still leaves the form
            // usable, with the old display kept.
            if (code != 0) {
                Debug.LogError("Reborn Server day is error,code = " + code);
                return;
            }
            FormInit(data);
        }

        private void ConnnectToServer() {
            // Touch stays off until ConditionServerBack runs, which blocks clicks against stale
            // config.
            DisableFormTouch();
            ConnectServer.Instance.GetRebornConditions(ConditionServerBack);
        }

        private void RebornCommitBack(int code, JsonData data) {
            EnableFormTouch();
            if (code != 0) {
                Debug.LogError("Reborn fail,code = " + code);
                return;
            }
            if (data.Keys.Contains("d")) {
                InventoryManager.Instance.AddItemByJson(data["d"], true);
            }
            // In key y, element 3 becomes PlayerLevelId and element 1 the new reincarnation level.
            // The controller level is set to level * 10000 + 1 with zero exp, so level 2 gives
            // 20001. Chapter data is cleared, and conditions are re-requested to redraw for the
            // new level.
            if (data.Keys.Contains("y")) {
                var jData = data["y"];
                DataManager.Instance.PlayerData.PlayerLevelId = (ObscuredInt)(int)jData[3];
                DataManager.Instance.PlayerData.SetReincarnationLevel((int) jData[1]);
                Core.Player.PlayerController.Instance.SetLevelAndExp((int) jData[1]*10000 + 1, 0);
                GameManager.Instance.SetGameMode(GameMode.LevelNormal);
                DataManager.Instance.PlayerData.SetPlayerChapterData(null);
                ConnnectToServer();
            }
            // The red dot reset and success particle run on every code-0 reply, even one without
            // key y.
            RedTipControl.Instance.SetServerRedDotDirty(RedDotType.Reborn, 0);
            ParticleManager.Instance.ShowParticle(LevelUpType.RebornSuccess);
        }
    }
}
