/*
 * Drives one skill row in the guild skill pop-up in one of two modes, chosen by _funcFlag. Mode 0
 * lets a member level a skill, paid with the token checked by IsTokenEnough; mode 1 lets a guild
 * admin study it, paid from guild money. InitLearnSkill or InitStudySkill sets the mode and
 * config, then SkillOpenLock works out State, shows the matching widgets, cost text and red dot.
 * UpGradeBtnOnClick checks funds and sends the request. ServerBack raises the level, re-runs the
 * matching Init with the cached guild level and cap, and updates form-wide red dots and balances.
 */
using Assets.Scripts.Core.Guild;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.UI.UserInFo;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Guild
{
    public class GuildSkillItem : SkillItem
    {
        private GuildSkillConfig _config;
        [SerializeField]
        private Text _lockSkillStudyLevel;
        [SerializeField]
        private Text _maxLvContent;
        [SerializeField]
        private Text _upGradeBtnText;
        [SerializeField]
        private GameObject _redDot;
        /// <summary>
        /// 0 = locked because the guild level is below OpenLevel, 1 = open and below the cap, 2 =
        /// open and at the cap. UpdateRedDot reads it, so it must be set first.
        /// </summary>
        [HideInInspector]
        public int State;
        private GuildData guildData
        {
            get
            {
                return MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GuildData;
            }
        }
        /// <summary>
        /// 0 = learn mode, 1 = study mode. It is set by the two Init methods and selects the cost
        /// formula, the currency, the server call and the reply handling throughout.
        /// </summary>
        private int _funcFlag;
        private ObscuredInt _currentLevel;
        private ObscuredInt _guildLevel;
        /// <summary>
        /// The guild level and cap are cached together with the level so that ServerBack can call
        /// the Init methods again after a successful upgrade.
        /// </summary>
        private int _maxLevel;
        private UiGuildSkillForm _parentForm;
        public void InitLearnSkill(int guildLv, int maxLv, int currentLv, GuildSkillConfig skill)
        {
            _funcFlag = 0;
            _config = skill;
            InitSkillInfo(currentLv);
            SkillOpenLock(guildLv, maxLv, currentLv);
        }
        /// <summary>
        /// In study mode the cap is ten times the guild level; for example, guild level 3 allows
        /// study up to level 30.
        /// </summary>
        public void InitStudySkill(int guildLv, int currentLv, GuildSkillConfig skill)
        {
            _funcFlag = 1;
            _config = skill;
            InitSkillInfo(currentLv);
            SkillOpenLock(guildLv, guildLv * 10, currentLv);
        }
        private void InitSkillInfo(int level)
        {
            if (_parentForm == null)
            {
                _parentForm = (UiGuildSkillForm)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UiGuildSkillForm);
            }
            Icon.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(_config.Icon);
            Name.text = _config.Name;
            // The description's placeholder gets ParaA + level * ParaB. For example, ParaA 5,
            // ParaB 2 and level 3 display 11.
            skillInFo.text = string.Format(_config.Desc, _config.ParaA + level * _config.ParaB);
            LevelText.text = level.ToString();
            _upGradeBtnText.text = (_funcFlag == 0) ? "升级" : "研究";
        }
        public void SkillOpenLock(int guildLv, int maxLv, int currentLv)
        {
            _guildLevel = guildLv;
            _maxLevel = maxLv;
            _currentLevel = currentLv;
            // Example: OpenLevel 4, guild level 5, current level 10 and cap 10 give State 2. With
            // current level 9 they give State 1, and with guild level 3 they give State 0.
            if (guildLv >= _config.OpenLevel)
            {
                if (currentLv < maxLv)
                {
                    State = 1;
                }
                else
                {
                    State = 2;
                }
            }
            else
            {
                State = 0;
            }
            skillOpen.SetActive(State != 0);
            skillLock.SetActive(State == 0);
            // A locked skill in study mode shows only the level needed to open it and skips the
            // max and not-max toggles. In learn mode a locked skill still runs them, and both end
            // up hidden.
            if (_funcFlag == 1 && State == 0)
            {
                _lockSkillStudyLevel.text = _config.OpenLevel.ToString();
            }
            else
            {
                MaxUI.SetActive(State == 2);
                UnMaxUI.SetActive(State == 1);
                switch (State)
                {
                    case 1:
                        // Learn cost is ConsumeRptA + level * ConsumeRptB; study cost is
                        // ConsumeFundA + ConsumeFundB * (level - 1). With FundA 100 and FundB 50,
                        // level 1 costs 100 and level 3 costs 200. UpGradeBtnOnClick and
                        // UpdateRedDot repeat both formulas, so any change must be made in all
                        // three places.
                        NeedCoin.text = ((_funcFlag == 0) ? NumberFormater.FormatNumber(_config.ConsumeRptA + currentLv * _config.ConsumeRptB) : NumberFormater.FormatNumber(_config.ConsumeFundA + _config.ConsumeFundB * (currentLv - 1)));
                        break;
                    case 2:
                        _maxLvContent.text = ((_funcFlag == 0) ? GameConst.StringGuildSkillLimit : GameConst.StringGuildSkillMax);
                        break;
                }
            }
            UpdateRedDot();
            // Hiding the effect here means every Init clears it. ServerBack therefore starts the
            // animation only after calling Init again.
            HideUpLevelAnimation();
        }
        public void UpGradeBtnOnClick()
        {
            if (_funcFlag == 0)
            {
                // The check uses the same learn-cost formula as the displayed price, so a player
                // who sees a price they can afford can click and pay it.
                if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9004, (ulong)((long)(_config.ConsumeRptA + _currentLevel * _config.ConsumeRptB))))
                {
                    _parentForm.DisableFormTouch();
                    ConnectServer.Instance.GetGuildSkillLearn(_config.Id, ServerBack);
                    return;
                }
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuildDeputationNotEnough, true);
                return;
            }
            else
            {
                // Study spends guild money, so only admins may send it; other members get an
                // authority tip and no request is sent.
                if (guildData.IsAddmin)
                {
                    if (guildData.GuildMoney >= _config.ConsumeFundA + _config.ConsumeFundB * (_currentLevel - 1))
                    {
                        _parentForm.DisableFormTouch();
                        ConnectServer.Instance.GetGuildSkillStudy(_config.Id, ServerBack);
                        return;
                    }
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuildMoneyNotEnough, true);
                    return;
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringLimitedAuthority, true);
                }
                return;
            }
        }
        private void ServerBack(int code, JsonData data)
        {
            _parentForm.EnableFormTouch();
            if (code == 0)
            {
                // The new level is computed locally, because the reply is only read for balances,
                // not for the level.
                _currentLevel += 1;
                if (_funcFlag == 0)
                {
                    // Only learn mode writes the new level to player data; study mode only redraws
                    // the row.
                    MonoBehaviourSingleton<DataManager>.Instance.PlayerData.UpdateGuildSkillLevel((GuildSkillType)_config.Id, (int)_currentLevel);
                    // Calling Init again with the cached guild level and cap moves State to 2 once
                    // the new level reaches the cap, which hides the cost.
                    InitLearnSkill(_guildLevel, _maxLevel, _currentLevel, _config);
                    if (data.Keys.Contains("z"))
                    {
                        MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(data["z"]);
                    }
                    MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(LevelUpType.LevelUp);
                    _parentForm.RefreshReputation();
                }
                else
                {
                    InitStudySkill(_guildLevel, _currentLevel, _config);
                    if (data.Keys.Contains("y"))
                    {
                        JsonData arr = data["y"];
                        // Element 1 of the "y" array is read as the guild's new money total and
                        // written into the shared guild data before the form refreshes its
                        // display.
                        guildData.GuildMoney = (int)arr[1];
                        _parentForm.RefreshGuildMoney();
                    }
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringGuildStudySkillTip, true);
                    _parentForm.SkillInit = false;
                }
                _parentForm.RefreshSkillRedDot(_funcFlag);
                ShowUpLevelAnimation();
                return;
            }
            ErrorCode.GuildOperateErrorTips(code);
            MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UISkillForm);
        }
        /// <summary>
        /// The dot appears only on an open, below-cap row that the player can pay for now; study
        /// mode also requires an admin. The form-wide flag is only ever set to true here, never
        /// lowered, so a single qualifying row is enough to raise it.
        /// </summary>
        public void UpdateRedDot()
        {
            if (_funcFlag == 0)
            {
                bool flag = State == 1 && MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough(9004, (ulong)((long)(_config.ConsumeRptA + _currentLevel * _config.ConsumeRptB)));
                RedDot.SetActive(flag);
                if (flag)
                {
                    _parentForm.SkillLearnRedDot = flag;
                    return;
                }
            }
            else
            {
                bool flag2 = guildData.IsAddmin && State == 1 && guildData.GuildMoney >= _config.ConsumeFundA + _config.ConsumeFundB * (_currentLevel - 1);
                RedDot.SetActive(flag2);
                if (flag2)
                {
                    _parentForm.SkillStudyRedDot = flag2;
                }
            }
        }
        private void ShowUpLevelAnimation()
        {
            if (skillAnimation != null)
            {
                skillAnimation.SetActive(true);
                // Invoke finds the method by its name string, so renaming HideUpLevelAnimation
                // breaks the one-second hide.
                Invoke("HideUpLevelAnimation", 1f);
            }
        }
        private void HideUpLevelAnimation()
        {
            if (skillAnimation != null)
            {
                skillAnimation.SetActive(false);
            }
        }
    }
}
