/*
 * Shows one link entry: its name, an active or inactive label, the skill lines from config.Skill,
 * and one icon slot per trump listed in config.Trumps. A trump slot is colored when any role has
 * that trump active. In that case it shows the owning role's star against the star the link needs.
 * Icons come from PoolHandler, are kept across Init calls and are returned by RecycleItems.
 */
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Customs;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Trump
{
    public class TrumpLinkItem : MonoBehaviour
    {
        public Text LinkName;
        public Text AttributeText;
        public Text DescribeText;
        public Transform[] TrumpIconParent;
        public GameObject[] TrumpLocks;
        public Text[] TrumpNames;
        public Text[] TrumpLevels;
        public Text Disactive;
        [HideInInspector]
        public bool IsLocked;

        /// <summary>
        /// Index i matches TrumpIconParent[i]. The list grows on demand and is emptied by
        /// RecycleItems.
        /// </summary>
        private List<DisplayRewardItemIcon> _itemIcons = new List<DisplayRewardItemIcon>(3);

        public void Init(TrumpLinkConfig config, bool isLocked, BasePlayerData data)
        {
            IsLocked = isLocked;
            LinkName.text = config.Name;
            if (isLocked)
            {
                Disactive.text = string.Format(GameConst.StringRedContent, "(" + GameConst.StringDisActive + ")");
            }
            else
            {
                Disactive.text = string.Format(GameConst.StringGreenContent, "(" + GameConst.StringHasActive + ")");
            }
            DescribeText.text = config.Desc;
            StringBuilder sb = new StringBuilder();
            // config.Skill is a flat list of pairs: a skill config id at each even index and its
            // value right after it, so the length must be even. Example: {4, 30, 7, 12} gives two
            // lines.
            for (int i = 0; i < config.Skill.Length; i++)
            {
                if (i % 2 == 0)
                {
                    sb.Append(string.Format(TrumpSkillConfig.Get(config.Skill[i]).Desc, config.Skill[i + 1]) + "\n");
                }
            }
            AttributeText.text = sb.ToString();
            // Each element is [trump config id, star needed]. There must be no more elements than
            // there are icon, name, lock and level slots.
            JsonData jsondata = JsonMapper.ToObject(config.Trumps);
            Dictionary<int, ObscuredInt> activeTrumps = data.AllActiveTreasure;
            for (int i = 0; i < jsondata.Count; i++)
            {

                TrumpConfig trumpConfig = TrumpConfig.Get((int)jsondata[i][0]);
                // Checked against the active trumps of all roles in data.
                bool isActive = activeTrumps.ContainsKey(trumpConfig.Id);
                BaseItem item = ItemTransformer.TransformItem(1, trumpConfig.Item, 1);
                // Reuses the icon from an earlier Init when there is one.
                if (_itemIcons.Count <= i)
                {
                    _itemIcons.Add(MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(TrumpIconParent[i]));
                }
                _itemIcons[i].Init(item, ItemIconOption.ShowNameDisableTouch, ShowType.Display);
                TrumpNames[i].text = item.GetItemName();
                _itemIcons[i].SetIconAndQualityMaterial(isActive ? MonoBehaviourSingleton<MaterialManager>.Instance.StencilMaterial
                    : MonoBehaviourSingleton<MaterialManager>.Instance.StencilGrayMaterial);
                TrumpLocks[i].SetActive(!isActive);
                TrumpLevels[i].gameObject.SetActive(isActive);
                if (isActive)
                {
                    // The star is read from the role whose occupation matches the trump's Class.
                    RoleData roleData = data.RoleDatasWithOccuption[(Occupation)trumpConfig.Class];
                    int needLvl = (int)jsondata[i][1];
                    // Green when the star meets the need. Example: star 3 with need 5 shows a red
                    // 3 next to 5.
                    string tmp = roleData.ActiveTreasureStar[trumpConfig.Id] >= needLvl ? GameConst.StringGreenContent : GameConst.StringRedContent;
                    TrumpLevels[i].text = string.Format(GameConst.StringBracketNumber, string.Format(tmp, string.Format(GameConst.StringOrder, roleData.ActiveTreasureStar[trumpConfig.Id])), string.Format(GameConst.StringOrder, needLvl));
                }
            }
        }

        /// <summary>
        /// Restores the normal material before returning each icon, then empties the list so the
        /// next Init fetches new ones.
        /// </summary>
        public void RecycleItems()
        {
            for (int i = 0; i < _itemIcons.Count; i++)
            {
                _itemIcons[i].SetIconAndQualityMaterial(MonoBehaviourSingleton<MaterialManager>.Instance.StencilMaterial);
                MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(_itemIcons[i]);
            }
            _itemIcons.Clear();
        }
    }
}
