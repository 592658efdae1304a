/*
 * Drives a bar of role icons and per-role red dots for the player's active occupations. Awake
 * subscribes RefreshRoleIcons to the player data's occupation-activated event, so the icons
 * re-initialise whenever an occupation is activated. ResetBar picks the starting player, and
 * OnRoleChange switches CurrentPlayer and raises OnSelectRoleChange for listeners. Each
 * Refresh*Dot method walks PlayerData.ActiveOccuption in order and sets RedDotGameObjects[k] for
 * the k-th active occupation, so the dot array must line up with that list and be at least as
 * long. Most of them switch the matching global RedTipControl dot off when no role qualifies, and
 * none of them ever switches it on.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using UnityEngine;
using Assets.Scripts.General;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Data;
using UnityEngine.UI;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.RedDotTip;

namespace Assets.Scripts.UI.Customs.RoleBar
{
    public class RoleSelectBar : MonoBehaviour
    {
        [SerializeField, Space(5f)]
        private Text _roleOccuptionText;

        [SerializeField, Space(5f)]
        private List<RoleIcon> _roleIcons;

        [HideInInspector]
        public BasePlayer CurrentPlayer;

        private void Awake()
        {
           MonoBehaviourSingleton<DataManager>.Instance.PlayerData.OnOccuptionAcitve += RefreshRoleIcons;      
        }

        /// <summary>
        /// Raised only when OnRoleChange actually changes the current occupation, and carries the
        /// new occupation.
        /// </summary>
        public event Action<Occupation> OnSelectRoleChange;

        /// <summary>
        /// Each icon is initialised with its own list index, so icon i stands for position i in the
        /// bar.
        /// </summary>
        public void RefreshRoleIcons()
        {
            for (int i = 0; i < _roleIcons.Count; i++)
            {
                _roleIcons[i].Init(i);
            }
        }

        /// <summary>
        /// Index 0 is used when no occupation is given or when no player has it. For example, with
        /// two players whose occupations are A and B, ResetBar(B) picks index 1 and marks
        /// _roleIcons[1] as the start role. This method does not raise OnSelectRoleChange.
        /// </summary>
        public void ResetBar(Occupation occ = Occupation.None)
        {
            int initPlayerIndex = 0;
            if (occ != Occupation.None)
            {
                var list = PlayerController.Instance.GetPlayers();
                for (int i = 0; i < list.Count; i++)
                {
                    var player = (BasePlayer)list[i];
                    if (player.RoleOccupation == occ)
                    {
                        initPlayerIndex = i;
                        break;
                    }
                }
            }
            CurrentPlayer = PlayerController.Instance.GetPlayer(initPlayerIndex);
            _roleIcons[initPlayerIndex].SetAsStartRole();
            UpdateOccuptionText();
        }

        /// <summary>
        /// Re-selecting the occupation already shown returns early, so the text is not rewritten
        /// and the event does not fire again.
        /// </summary>
        public void OnRoleChange(Occupation occupation)
        {
            if (CurrentPlayer != null && CurrentPlayer.RoleOccupation == occupation)
                return;
            CurrentPlayer = PlayerController.Instance.GetPlayer(occupation);
            UpdateOccuptionText();
            if (OnSelectRoleChange != null)
            {
                OnSelectRoleChange(occupation);
            }
        }



        /// <summary>
        /// Looks up the display name in RoleClassConfig by the occupation's integer value.
        /// </summary>
        private void UpdateOccuptionText()
        {
            _roleOccuptionText.text = RoleClassConfig.Get((int)CurrentPlayer.RoleOccupation).Name;
        }

        #region 小红点提示

        /// <summary>
        /// One dot per bar position, indexed in PlayerData.ActiveOccuption order by every
        /// Refresh*Dot method.
        /// </summary>
        public GameObject[] RedDotGameObjects;

        /// <summary>
        /// Despite the name, sets every dot active to the given flag: true shows all of them and
        /// false hides all of them.
        /// </summary>
        public void HideRedDot(bool show)
        {
            for (int i = 0; i < RedDotGameObjects.Length; i++)
            {
                RedDotGameObjects[i].SetActive(show);
            }
        }

        /// <summary>
        /// A role's dot shows when its role data reports an upgradable skill. activeRed accumulates
        /// across roles, so the global skill dot is cleared only when no role qualifies.
        /// </summary>
        public void RefreshSkillDot()
        {
            var playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
            bool activeRed = false;
            for (int i = 0; i < playerData.ActiveOccuption.Count; i++)
            {
                var can = playerData.GetRoleData(playerData.ActiveOccuption[i]).HasUpgradabiltySkill();
                activeRed |= can;
                RedDotGameObjects[i].SetActive(can);
            }

            if (!activeRed)
            {
                MonoBehaviourSingleton<RedTipControl>.Instance.SetLocalRedDotActive(RedDotType.SkillRed, false);
            }
        }

        /// <summary>
        /// When wingSoul is positive, a role's dot shows if its wing order is below WingMaxLevel,
        /// or equals it with fewer than 10 stars. Either case also needs stars below 10 or
        /// RolesData[i].WingOrder below the ForgeWingEvolutionConfig entry count. Without wingSoul,
        /// a dot shows when stars are exactly 10 or the order is 0, except when the order is at max
        /// with 10 stars. With a max of 5: order 2 and star 10 shows, order 5 and star 10 does not,
        /// order 0 and star 3 shows.
        /// </summary>
        public void RefreshWingDot()
        {
            var wingSoul = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(5).CurrentAmount;
            var playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
            bool wingRedActive = false;
            if (wingSoul > 0)
            {
                int wingOrderCount = ForgeWingEvolutionConfig.GetDictionary().Count;
                for (int i = 0; i < playerData.ActiveOccuption.Count; i++)
                {
                    var data = playerData.GetRoleData(playerData.ActiveOccuption[i]);
                    if ((data.WingOrder == MonoBehaviourSingleton<DataManager>.Instance.WingMaxLevel && data.WingStar < 10) ||
                        data.WingOrder < MonoBehaviourSingleton<DataManager>.Instance.WingMaxLevel)
                    {
                        if (data.WingStar < 10 || playerData.RolesData[i].WingOrder < wingOrderCount)
                        {
                            RedDotGameObjects[i].SetActive(true);
                            wingRedActive = true;
                        }
                        else
                        {
                            RedDotGameObjects[i].SetActive(false);
                        }
                    }
                    else
                    {
                        RedDotGameObjects[i].SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < playerData.ActiveOccuption.Count; i++)
                {
                    var data = playerData.GetRoleData(playerData.ActiveOccuption[i]);
                    bool active = data.WingStar == 10 || data.WingOrder == 0;
                    active &= !(data.WingOrder == MonoBehaviourSingleton<DataManager>.Instance.WingMaxLevel && data.WingStar == 10);
                    wingRedActive |= active;
                    RedDotGameObjects[i].SetActive(active);
                }
            }

            if (!wingRedActive)
            {
                MonoBehaviourSingleton<RedTipControl>.Instance.SetLocalRedDotActive(RedDotType.WingRed, false);
            }
        }

        /// <summary>
        /// For each role, the dot shows if any of the first 8 equipment slots has a better item in
        /// the inventory or a red equipment it can make. Only if none does are the first 4 special
        /// rings checked for CanUpgrade, so Slots needs at least 8 entries and Rings at least 4.
        /// </summary>
        public void RefreshRoleDot()
        {
            bool hasCanUpgrade = false;
            for (int k = 0; k < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption.Count; k++)
            {
                bool can = false;
                var player = PlayerController.Instance.GetPlayer(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption[k]);
                var slots = player.MainPlayerStatus.EquipmentSlots.Slots;

                for (int i = 0; i < 8; i++)
                {
                    var equipment = slots[i].GetBestEquipInInventory();
                    if (equipment != null || slots[i].TargetRedEquipCanMake())
                    {
                        can = true;
                        break;
                    }
                }
                if (!can)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (player.MainPlayerStatus.SpecialRingSlot.Rings[i].CanUpgrade())
                        {
                            can = true;
                            break;
                        }
                    }
                }
                hasCanUpgrade |= can;
                RedDotGameObjects[k].SetActive(can);
            }

            if (!hasCanUpgrade)
            {
                MonoBehaviourSingleton<RedTipControl>.Instance.SetLocalRedDotActive(RedDotType.RoleRed, false);
            }
        }

        /// <summary>
        /// The checks are staged. Plain intensity is tested on every slot first. Star intensity is
        /// tested only once PlayerLevel reaches the OpenLv of SysOpenLvConfig entry 1, and stone
        /// only at entry 2's OpenLv. A stage runs only if the earlier ones found nothing, and the
        /// first hit ends that role's search.
        /// </summary>
        public void RefreshIntensityDot()
        {
            bool hasCanUpgrade = false;
            for (int k = 0; k < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption.Count; k++)
            {
                var slots = PlayerController.Instance.GetPlayer(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption[k]).MainPlayerStatus.EquipmentSlots.Slots;

                bool can = false;
                for (int i = 0; i < slots.Count; i++)
                {
                    if (slots[i].CanIntensity())
                    {
                        can = true;
                        break;
                    }
                }

                if (!can && MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel >= SysOpenLvConfig.Get(1).OpenLv)
                {
                    for (int i = 0; i < slots.Count; i++)
                    {
                        if (slots[i].CanIntensityStar())
                        {
                            can = true;
                            break;
                        }
                    }
                }

                if (!can && MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel >= SysOpenLvConfig.Get(2).OpenLv)
                {
                    for (int i = 0; i < slots.Count; i++)
                    {
                        if (slots[i].CanIntensityStone())
                        {
                            can = true;
                            break;
                        }
                    }
                }
                hasCanUpgrade |= can;

                RedDotGameObjects[k].SetActive(can);
            }
            if (!hasCanUpgrade)
            {
                MonoBehaviourSingleton<RedTipControl>.Instance.SetLocalRedDotActive(RedDotType.StrengthRed, false);
            }
        }

        /// <summary>
        /// Unlike the other refreshers, this one neither touches a global dot nor returns a result.
        /// Each dot mirrors HasNewOrCanIntensityTreasure on the role's data.
        /// </summary>
        public void RefreshTreasureDot()
        {
            for (int k = 0; k < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption.Count; k++)
            {
                RedDotGameObjects[k].SetActive(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetRoleData(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption[k]).HasNewOrCanIntensityTreasure());
            }
        }

        /// <summary>
        /// Returns whether any role's weapon progress is complete, after setting each role's dot.
        /// It clears the global artifact dot when no role's is.
        /// </summary>
        public bool RefreshArtifactDot()
        {
            bool has = false;
            for (int k = 0; k < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption.Count; k++)
            {
                bool actve = MonoBehaviourSingleton<DataManager>.Instance.PlayerArtifactData.IsWeaponProgressComplete(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption[k]);
                has |= actve;
                RedDotGameObjects[k].SetActive(actve);
            }
            if (!has)
            {
                MonoBehaviourSingleton<RedTipControl>.Instance.SetLocalRedDotActive(RedDotType.GodArtifactRed, false);
            }
            return has;
        }

        /// <summary>
        /// Same pattern as RefreshArtifactDot, but uses suit progress and the suit dot type.
        /// </summary>
        public bool RefreshSuitDot()
        {
            bool has = false;
            for (int k = 0; k < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption.Count; k++)
            {
                bool actve = MonoBehaviourSingleton<DataManager>.Instance.PlayerArtifactData.IsSuitProgressComplete(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption[k]);
                has |= actve;
                RedDotGameObjects[k].SetActive(actve);
            }
            if (!has)
            {
                MonoBehaviourSingleton<RedTipControl>.Instance.SetLocalRedDotActive(RedDotType.GodSuitRed, false);
            }
            return has;
        }

        /// <summary>
        /// Stops scanning a role's slots at the first slot where a red equipment can be made.
        /// Returns true if any role has one, but leaves the global dot untouched.
        /// </summary>
        public bool RefreshRedEquipDot()
        {
            bool has = false;
            for (int k = 0; k < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption.Count; k++)
            {
                var player = PlayerController.Instance.GetPlayer(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveOccuption[k]);
                var slots = player.MainPlayerStatus.EquipmentSlots.Slots;
                bool can = false;
                for (int i = 0; i < slots.Count; i++)
                {
                    can |= slots[i].TargetRedEquipCanMake();
                    has |= can;
                    if (can)
                        break;
                }
                RedDotGameObjects[k].SetActive(can);
            }
            return has;
        }
        #endregion
    }
}
