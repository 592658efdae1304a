/*
 * Runs the skill upgrade screen for the role picked in the role select bar. It builds one
 * SkillItem slot per skill, shows each skill's level and evolution data, and totals the coin
 * needed to raise every unlocked skill to its cap. Single-slot upgrades and the upgrade-all button
 * both send a server request whose reply goes to AllSkillUpBack. That callback stores the returned
 * levels, plays and later hides the upgrade animation, and refreshes money, combat power and red
 * dots. Token, player level and combat power events are subscribed while the form is shown and
 * removed in OnFormHide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Scripts.UI.Base;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Data;
using Assets.Scripts.General;
using Assets.Scripts.Core.Skill;
using Assets.Scripts.UI.UserInFo;
using Assets.Scripts.UI.Customs.RoleBar;
using Assets.Scripts.Tutorial;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.RedDotTip;
using LitJson;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Tips;

namespace Assets.Scripts.UI.Forms.Skill
{
    /// <summary>
    /// 技能界面.
    /// </summary>
    public class UISkillForm : BaseFormWithHelp
    {
        [Space(10)]
        private PlayerServerData playerData;

        #region public
        private RoleSelectBar _roleSelectBar;
        private BaseSkillData _baseSkillData;
        private SkillConfig _skill;
        private SkillUpgradeConfig _skillUpdate;
        private RoleData roleData;
        private JsonData skillArray;
        [Space(10)]
        public Transform SkillList;
        public SkillItem skillItem;
        [HideInInspector]
        public SkillItem CurrentSkillItem;
        public Text Diamond;
        public Text Coin;
        public Text AttackNum;
        public Text MaxLevelCoin;
        public GameObject MaxLevelRedTip;

        #endregion

        #region private

        /// <summary>
        /// Slot components in slot order; entry i shows skill i + 1.
        /// </summary>
        private List<SkillItem> SkillItemList = new List<SkillItem>(1);

        /// <summary>
        /// Total coin needed to raise all unlocked skills to the cap, rebuilt by
        /// ComputeAllLevelMoney.
        /// </summary>
        private ulong MaxNeedCoin = 0;
        //所有需要播放升级动画的技能格子
        private List<GameObject> skillUpdateAnim = new List<GameObject>();

        private UIRoleSelectBar uiRoleSelectBar;
        private SkillUpgradeConfig skillConfig;
        #endregion

        public override void OnFormShow(params object[] param)
        {
            playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
            // The canvas is turned off before setup, and base.OnFormShow runs last, after the
            // role, slots and tutorial hook are in place.
            this.FormCanvas.enabled = false;
            skillUpdateAnim.Clear();
            CloseForm(UIFormId.UIMainForm);
            ShowForm(UIFormId.UIRoleSelectBar);
            // The bar is looked up once and kept across shows.
            if (_roleSelectBar == null)
                _roleSelectBar = ((UIRoleSelectBar)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIRoleSelectBar)).SelectBar;

            uiRoleSelectBar = ((UIRoleSelectBar)MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIRoleSelectBar));

            // Paired with the removal in OnFormHide.
            _roleSelectBar.OnSelectRoleChange += OnRoleChange;
            _roleSelectBar.ResetBar(Occupation.None);
            // Called directly so the slots are filled for the bar's current player.
            OnRoleChange(_roleSelectBar.CurrentPlayer.RoleOccupation);
            // While the upgrade tutorial is pending it is loaded with UpradeAllSkill as its
            // callback; AllSkillUpBack completes the section.
            if (MonoBehaviourSingleton<TutorialManager>.Instance.HasTutorial(TutorialSection.UpgradeSkill))
                MonoBehaviourSingleton<TutorialManager>.Instance.LoadTutorial(TutorialSection.UpgradeSkill, 1, UpradeAllSkill);
            base.OnFormShow(param);
            CheckSkillRedDot();
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            ShowSkillInFo();
            RefreshMoney();
            CheckSkillRedDot();
        }

        private void OnRoleChange(Occupation occupation)
        {
            roleData = _roleSelectBar.CurrentPlayer.RoleData;
            InitSkillForm();
            ShowSkillInFo();
        }

        private void InitSkillForm()
        {
            MaxNeedCoin = 0;
            RefreshMoney();
            UpdateAttackNum();
            // Slots are built only while SkillList holds fewer children than the role has skills.
            // The template item becomes slot 1, and clones named Skill_2 onward are parented under
            // SkillList, which raises its child count for later calls.
            if (roleData.SkillsLevel.Length > SkillList.childCount)
            {
                //第一个格子单独处理
                SkillItemList.Add(skillItem);

                for (int i = 1; i < roleData.SkillsLevel.Length; i++)
                {
                    SkillItem sItem = GameObject.Instantiate(skillItem, SkillList) as SkillItem;
                    sItem.transform.name = "Skill_" + (i + 1);
                    SkillItemList.Add(sItem);
                }
            }

            ComputeAllLevelMoney();

            // Each handler is removed before it is added, so repeated calls on role changes leave
            // one subscription per event; removing a handler that is not subscribed does nothing.
            MonoBehaviourSingleton<InventoryManager>.Instance.OnTokenChange -= OnTokenChange;
            MonoBehaviourSingleton<DataManager>.Instance.PlayerData.OnPlayerLevelChanged -= ShowSkillInFo;
            MonoBehaviourSingleton<PlayerController>.Instance.OnCombatPowerChanged -= UpdateAttackNum;
            MonoBehaviourSingleton<InventoryManager>.Instance.OnTokenChange += OnTokenChange;
            MonoBehaviourSingleton<DataManager>.Instance.PlayerData.OnPlayerLevelChanged += ShowSkillInFo;
            MonoBehaviourSingleton<PlayerController>.Instance.OnCombatPowerChanged += UpdateAttackNum;
        }

        protected override void CloseForm()
        {
            base.CloseForm();
            skillUpdateAnim.Clear();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Undoes the subscriptions made in OnFormShow and InitSkillForm.
            MonoBehaviourSingleton<InventoryManager>.Instance.OnTokenChange -= OnTokenChange;
            MonoBehaviourSingleton<DataManager>.Instance.PlayerData.OnPlayerLevelChanged -= ShowSkillInFo;
            MonoBehaviourSingleton<PlayerController>.Instance.OnCombatPowerChanged -= UpdateAttackNum;
            _roleSelectBar.OnSelectRoleChange -= OnRoleChange;
            CloseForm(UIFormId.UIRoleSelectBar);
        }

        private void RefreshCombatPower()
        {
            _roleSelectBar.CurrentPlayer.MainPlayerStatus.UpdateSkillLevel();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseUISkillForm();
                    break;
                case "Button_MaxLevel":
                    if (CheckCanMaxLevel())
                    {
                        // Collects the animations of unlocked slots before the request, so
                        // AllSkillUpBack can show those whose level rose.
                        UpdateSkillAnim();
                        UpradeAllSkill();
                    }
                    break;
            }
        }
        private void CloseUISkillForm()
        {
            CloseForm();
            // Returns to the main form, which OnFormShow closed.
            ShowForm(UIFormId.UIMainForm);
        }
        /// <summary>
        /// 单个技能升级
        /// </summary>
        public void SkillUpgradeOnClick(SkillItem item)
        {
            CurrentSkillItem = item;
            int id = item.SkillId;
            // Slot ids are 1-based, and level 0 means the skill is not unlocked. The cost is the
            // Gold of the SkillUpgradeConfig keyed by the current level.
            if ((short)_roleSelectBar.CurrentPlayer.RoleData.SkillsLevel[id - 1] > 0)
            {
                _skillUpdate = SkillUpgradeConfig.Get((short)roleData.SkillsLevel[id - 1]);
                if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough((int)TokenType.COIN, (ulong)_skillUpdate.Gold))
                {
                    // The list holds only this slot's entry, which ShowSkillAnim falls back to for
                    // any index past the end of the list.
                    skillUpdateAnim.Clear();
                    skillUpdateAnim.Add(CurrentSkillItem.skillAnimation);
                    DisableFormTouch();
                    uiRoleSelectBar.DisableFormTouch();
                    // Shares AllSkillUpBack with upgrade-all, which reads the reply as one level
                    // per slot.
                    ConnectServer.Instance.GetRoleSkillUp((int)_roleSelectBar.CurrentPlayer.RoleData.DataBaseId, id, AllSkillUpBack);
                }
                else
                {
                    ShowNeedCoinTip();
                }
            }
            else
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringSkillNotOpen, true);
                return;
            }
        }
        /// <summary>
        /// 判断是否可以一键满级的条件
        /// </summary>
        /// <returns></returns>
        private bool CheckCanMaxLevel()
        {
            bool isMaxLevel = false;
            int reincarnationLevel = playerData.ReincarnationLevel;
            int maxLevel = RebornConfig.Get(reincarnationLevel).TopSkill;
            // Returns true at the first affordable next-level cost whose skill is still below
            // TopSkill. Otherwise the tip depends only on the last skill checked, e.g. an
            // unaffordable fifth skill gives the need-coin tip even if the earlier skills were
            // capped.
            for (int i = 0; i < skillCoinList.Length; i++)
            {
                if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough((int)TokenType.COIN, skillCoinList[i]))
                {
                    if ((short)roleData.SkillsLevel[i] < maxLevel)
                        return true;
                    isMaxLevel = true;
                }
                else
                {
                    isMaxLevel = false;
                }
            }
            if (isMaxLevel)
                ShowMaxLevelTip();
            else
                ShowNeedCoinTip();
            return false;
        }
        /// <summary>
        /// 技能一键升级
        /// </summary>
        private void UpradeAllSkill()
        {
            // Touch on this form and on the role bar stays off until AllSkillUpBack re-enables
            // both.
            DisableFormTouch();
            uiRoleSelectBar.DisableFormTouch();
            ConnectServer.Instance.GetRoleSkillUpAll((int)_roleSelectBar.CurrentPlayer.RoleData.DataBaseId, AllSkillUpBack);
        }

        /// <summary>
        /// 全部升级回调
        /// </summary>
        /// <param name="jsonStr"></param>
        private void AllSkillUpBack(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            uiRoleSelectBar.EnableFormTouch();
            switch (code)
            {
                case ErrorCode.ERROR_SUCCESS:
                    // y holds a level per slot and z the token data.
                    skillArray = jsonStr["y"];
                    MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(jsonStr["z"]);
                    for (int i = 0; i < SkillList.childCount; i++)
                    {
                        // Slots with level 0 in the reply are skipped. A raised level shows the
                        // slot's animation before the new level is stored, because the comparison
                        // needs the old value.
                        if ((int)skillArray[i] > 0)
                        {
                            if ((int)skillArray[i] > (short)_roleSelectBar.CurrentPlayer.RoleData.SkillsLevel[i])
                            {
                                ShowSkillAnim(i);
                            }
                            _roleSelectBar.CurrentPlayer.RoleData.SetPlayerSkillLevel(i, (short)(int)skillArray[i]);
                            RefreshSkillData(i + 1);
                        }
                    }
                    // HideSkillAnim hides the animations one second later.
                    Invoke("HideSkillAnim", 1);
                    ShowSkillInFo();
                    RefreshMoney();
                    RefreshCombatPower();
                    CheckSkillRedDot();
                    MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.SkillRed, false);
                    MonoBehaviourSingleton<RedTipControl>.Instance.RefreshLocalRedDot(RedDotType.StrengthRed, false);
                    break;
                // The other codes each map to a tip, 832 shows nothing and unknown codes are
                // logged; the tutorial step below runs whatever the code.
                case 821:
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringSkillNotOpen, true);
                    break;
                case 820:
                    ShowMaxLevelTip();
                    break;
                case 809:
                    ShowNeedCoinTip();
                    break;
                case 832:
                    break;
                default:
                    Debug.LogError(" Error Code : " + code);
                    break;
            }

            //教程相关，完成升级技能教程
            if (MonoBehaviourSingleton<TutorialManager>.Instance.HasTutorial(TutorialSection.UpgradeSkill))
                MonoBehaviourSingleton<TutorialManager>.Instance.CompleteSection(TutorialSection.UpgradeSkill);
        }

        private void OnTokenChange(int tokenId)
        {
            switch (tokenId)
            {
                case ((int)TokenType.COIN):
                    UpdateCoinNum();
                    break;
                case ((int)TokenType.DIAMOND):
                    UpdateDiamindNum();
                    break;
            }
        }

        #region Function
        /// <summary>
        /// 显示Item信息
        /// </summary>
        private void ShowSkillInFo()
        {
            for (int i = 0; i < SkillItemList.Count; i++)
            {
                // Slot i shows skill i + 1 with its level, evolution levels and config; the totals
                // are recomputed afterward.
                _skill = SkillConfig.Get(_roleSelectBar.CurrentPlayer.GetSkillId(i + 1));
                SkillItemList[i].InitSkillUI(i + 1, (short)roleData.SkillsLevel[i], roleData.SkillsEvolution[i], _skill);
            }
            ComputeAllLevelMoney();
        }
        /// <summary>
        /// 刷新技能等级数据
        /// </summary>
        /// <param name="id"></param>
        private void RefreshSkillData(int id)
        {
            // id is 1-based; if the player has no such skill, the form is closed.
            _baseSkillData = _roleSelectBar.CurrentPlayer.PlayerSkills.GetSkill(_roleSelectBar.CurrentPlayer.GetSkillId(id));
            if (_baseSkillData != null)
                _baseSkillData.UpdateSkillLevel();
            else
            {
                CloseUISkillForm();
                return;
            }
        }

        /// <summary>
        /// Next-level coin cost for the first five slots, 0 when a slot is locked or at the cap;
        /// read by CheckCanMaxLevel.
        /// </summary>
        ulong[] skillCoinList = new ulong[5];
        /// <summary>
        /// 计算五个技能升满级需要的总金币
        /// </summary>
        private void ComputeAllLevelMoney()
        {
            ulong moneyLevel = 0;
            MaxNeedCoin = 0;

            int reincarnationLevel = playerData.ReincarnationLevel;
            int maxLevel = RebornConfig.Get(reincarnationLevel).TopSkill;

            // The cap is TopSkill for the reincarnation level; before reincarnation it is also
            // limited by player level, e.g. TopSkill 80 at player level 50 gives 50.
            int skillMaxLevel = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.IsReincarnation ? maxLevel : Mathf.Min(maxLevel, MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel);

            for (int i = 0; i < roleData.SkillsLevel.Length; i++)
            {
                moneyLevel = 0;
                if ((short)roleData.SkillsLevel[i] > 0)
                {
                    // Adds the Gold for each level from the current one up to cap - 1, e.g. level
                    // 3 with cap 5 adds the costs for levels 3 and 4.
                    for (int j = (short)roleData.SkillsLevel[i]; j < skillMaxLevel; j++)
                    {
                        _skillUpdate = SkillUpgradeConfig.Get(j);
                        moneyLevel += (ulong)_skillUpdate.Gold;
                    }
                }
                MaxNeedCoin += moneyLevel;
            }
            for (int i = 0; i < skillCoinList.Length; i++)
            {
                // Reads SkillsLevel for five slots, so the role needs at least five skills.
                if ((short)roleData.SkillsLevel[i] > 0 && (short)roleData.SkillsLevel[i] < skillMaxLevel)
                {
                    _skillUpdate = SkillUpgradeConfig.Get((short)roleData.SkillsLevel[i]);
                    skillCoinList[i] = (ulong)_skillUpdate.Gold;
                }
                else
                {
                    skillCoinList[i] = 0;
                }
            }
            MaxLevelCoin.text = NumberFormater.FormatNumber(MaxNeedCoin);
            // The red tip shows only when there is something to upgrade and the coins cover the
            // whole total.
            MaxLevelRedTip.SetActive(MaxNeedCoin > 0 && MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenEnough((int)TokenType.COIN, MaxNeedCoin));
        }

        /// <summary>
        /// 更新总攻击力数字
        /// </summary>
        private void UpdateAttackNum()
        {
            AttackNum.text = _roleSelectBar.CurrentPlayer.MainPlayerStatus.CombatPower.ToString();
        }
        /// <summary>
        /// 更新金币数字
        /// </summary>
        private void UpdateCoinNum()
        {
            Coin.text = NumberFormater.FormatNumber(MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount((int)TokenType.COIN));
        }
        /// <summary>
        /// 更新钻石数字
        /// </summary>
        private void UpdateDiamindNum()
        {
            Diamond.text = NumberFormater.FormatNumber(MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount((int)TokenType.DIAMOND));
        }
        private void RefreshMoney()
        {
            UpdateCoinNum();
            UpdateDiamindNum();
        }

        private void ShowNeedCoinTip()
        {
            ShowForm(UIFormId.NotEnoughMoneyForm, MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem((int)TokenType.COIN));
        }
        private void ShowMaxLevelTip()
        {
            if (playerData.IsReincarnation)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringMaxSkillRebornLevel, true);
            }
            else
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringMaxSkillLevel, true);
            }
        }

        private void UpdateSkillAnim()
        {
            skillUpdateAnim.Clear();
            for (int i = 0; i < SkillList.childCount; i++)
            {
                // Collects the animation of each unlocked slot, in slot order.
                if ((short)roleData.SkillsLevel[i] > 0)
                    skillUpdateAnim.Add(SkillItemList[i].skillAnimation);
            }
        }
        /// <summary>
        /// 显示升级动画
        /// <param name="id">技能索引</param>
        /// </summary>
        private void ShowSkillAnim(int id)
        {
            // For upgrade-all the list holds the unlocked slots in slot order. An empty list shows
            // nothing, as on the tutorial path that skips UpdateSkillAnim.
            if (skillUpdateAnim.Count > 0)
            {
                if (id >= skillUpdateAnim.Count)
                {
                    skillUpdateAnim[0].SetActive(true);
                }
                else
                    skillUpdateAnim[id].SetActive(true);
            }
        }
        /// <summary>
        /// 隐藏升级动画
        /// </summary>
        private void HideSkillAnim()
        {
            // Hides every collected animation and empties the list.
            if (skillUpdateAnim != null && skillUpdateAnim.Count > 0)
            {
                for (int i = 0; i < skillUpdateAnim.Count; i++)
                {
                    skillUpdateAnim[i].SetActive(false);
                }
                skillUpdateAnim.Clear();
            }
        }

        /// <summary>
        /// 检查技能红点提示
        /// </summary>
        private void CheckSkillRedDot()
        {
            // Skipped until OnFormShow has cached the bar.
            if (_roleSelectBar != null)
                _roleSelectBar.RefreshSkillDot();
        }
        #endregion
    }
}
