/*
 * Fills one skill row from a SkillConfig: name, icon, lock state, level, a level-scaled
 * description and adaptation labels. InitSkillUI builds on InitSkill by adding the upgrade cost, a
 * red dot when that cost can be paid, and the max-level state from RebornConfig. It also caches
 * the skill form so the upgrade button can forward clicks with this item set as current.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.UI;
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Manager;
using LitJson;
using Assets.Scripts.UI.Forms.Skill;
using Assets.Scripts.Tools;
using Assets.Scripts.Core.Data;

namespace Assets.Scripts.UI.UserInFo
{
    public class SkillItem : MonoBehaviour
    {
        public Image Icon;
        public Text Name;
        public Text skillInFo;
        public GameObject skillOpen;
        public GameObject skillLock;
        public Text LevelText;
        public Text openLevelText;

        public GameObject MaxUI;
        public GameObject UnMaxUI;
        public Text MaxUiText;
        public Text NeedCoin;

        public GameObject RedDot;
        public GameObject skillAnimation;

        SkillConfig _skill;
        SkillUpgradeConfig _skillUpdate;
        UISkillForm uiSkillForm;

        [HideInInspector]
        public  int SkillId;

        ObscuredByte[] _evolution;
        //技能适应
        public Text SkillAdapt;

        PlayerServerData playerData;

        public void InitSkill(int id,int level, ObscuredByte[] evolution, SkillConfig skillConfig)
        {
            _skill = skillConfig;
            SkillId = id;
            _evolution = evolution;
            Name.text = _skill.SkillName;
            Icon.sprite = SpriteManager.Instance.GetSprite(_skill.Icon);

            // Level 0 means locked.
            bool isOpen = level > 0;
            skillOpen.SetActive(isOpen);
            skillLock.SetActive(!isOpen);

            LevelText.text = level.ToString();
            openLevelText.text = _skill.OpenLevel.ToString();
            string skillDesc = _skill.SkillDesc;
            // ParaA plus ParaM per level is truncated to two decimals: 1.0 + 0.333×2 = 1.666,
            // which becomes 166 and then 1.66.
            skillDesc = string.Format(skillDesc, (int)(((_skill.ParaA + _skill.ParaM * level) * 100f))/100f, _skill.ParaB, _skill.ParaC, _skill.ParaD);
            skillInFo.text = skillDesc;
            //技能适应

            string str = string.Empty;
            // Id divided by 100 selects the entry in ColorList and NameList. For example, Id 305
            // uses index 3.
            int era = skillConfig.Id / 100;
            SkillAdaptUpgradeConfig skillAdaptUp = SkillAdaptUpgradeConfig.Get(skillConfig.Id);
            for (int i = 0; i < evolution.Length; i++)
            {
                if (evolution[i] > 0)
                {
                    // Entry i of the JSON Adapt array gives the adapt id for evolution slot i, so
                    // the array needs at least as many entries as evolution. Slots at zero add no
                    // label.
                    int adapt = (int)JsonMapper.ToObject(skillAdaptUp.Adapt)[i];
                    SkillAdaptConfig skillAdapt = SkillAdaptConfig.Get(adapt);
                    // The "0x" prefix is stripped and the first six characters are kept as the
                    // colour passed to StringAdapt.
                    string nameColor = skillAdapt.ColorList[era].Replace("0x", "").Substring(0, 6);
                    str += string.Format(GameConst.StringAdapt, nameColor, skillAdapt.NameList[era] + "+" + evolution[i])+" ";
                }
            }

            SkillAdapt.text = str;
        }

        public void InitSkillUI(int id, int level, ObscuredByte[] evolution, SkillConfig skillConfig)
        {
            InitSkill(id,level, evolution, skillConfig);
            playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
            // A locked skill (level 0) shows the level-1 upgrade cost.
            _skillUpdate = SkillUpgradeConfig.Get(level>0?level:1);
            NeedCoin.text = NumberFormater.FormatNumber(_skillUpdate.Gold);

            RedDot.SetActive(InventoryManager.Instance.IsTokenEnough(9001, (ulong)_skillUpdate.Gold));

            int topSkillLevel = 2;

            // A reincarnated player's cap comes from their reborn level's TopSkill. Otherwise the
            // cap is the lower of player level and TopSkill of entry 0. For example, level 40
            // against TopSkill 60 gives 40.
            if (playerData.IsReincarnation)
            {
                RebornConfig playerRebornConfig = RebornConfig.Get((int)playerData.ReincarnationLevel);
                topSkillLevel = playerRebornConfig.TopSkill;
            }
            else
            {
                RebornConfig rebornConfig = RebornConfig.Get(0);
                topSkillLevel = (int)playerData.PlayerLevel > rebornConfig.TopSkill ? rebornConfig.TopSkill : (int)playerData.PlayerLevel;
            }

            // Exactly one of MaxUI and UnMaxUI is active; the cap counts as reached when the level
            // is at or above it.
            MaxUI.SetActive(topSkillLevel <= level);

            UnMaxUI.SetActive(topSkillLevel > level);

            MaxUiText.text = playerData.IsReincarnation ? GameConst.StringMaxSkillRebornLevel : GameConst.StringMaxSkillLevel;

            if (uiSkillForm == null)
            {
                if (UIManager.Instance.GetForm(UIFormId.UISkillForm) != null)
                {
                    uiSkillForm = UIManager.Instance.GetForm(UIFormId.UISkillForm) as UISkillForm;
                }
            }
        }

        public void OnClick(GameObject button)
        {
            switch (button.name)
            {
                case "Button_SkillUpgrade":
                    // This item is set as CurrentSkillItem before the click is forwarded, so the
                    // form acts on this skill.
                    if(uiSkillForm!=null&&UIManager.Instance.GetForm(UIFormId.UISkillForm) != null)
                    {
                        uiSkillForm.CurrentSkillItem = this;
                        uiSkillForm.OnClick(button);
                    }
                    break;
                default:
                    break;
            }
        }

        public void GotoSkillEvolution()
        {
            UIManager.Instance.ShowForm(UIFormId.UISkillEvolutionForm, _skill.Id);
        }
    }
}
