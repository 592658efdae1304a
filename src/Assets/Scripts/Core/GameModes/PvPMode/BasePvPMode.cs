/*
 * Shared base for the player-versus-player modes. Subclasses supply the map through PreLoadMap and
 * ChangeMap. The base entry plays the boss music, caches the opponent's data, and shows an arrival
 * effect for each enemy role and for an equipped pet. PlayerFailedTip reads that cached data, so
 * it depends on EntryGameMode having run first. Subclasses store the win position in _dropPos and
 * pass the server reply to Drop, which spawns reward items there and runs a follow-up once they
 * are collected.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Data;
using Assets.Scripts.General;
using Assets.Scripts.Core.GameModes;
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using LitJson;
using UnityEngine;
using Assets.Scripts.Tutorial;
using Assets.Scripts.Core.Player;
using Assets.Scripts.UI.Tips;

namespace Assets.Scripts.Core.GameModes.PvPMode
{
    public abstract class BasePvPMode : BaseGameMode
    {
        protected abstract void PreLoadMap();

        /// <summary>
        /// Stays Vector3.zero until a subclass's PlayerWin stores the win position.
        /// </summary>
        protected Vector3 _dropPos = Vector3.zero;

        protected abstract void ChangeMap();

        /// <summary>
        /// Null until EntryGameMode runs; subclasses that replace that method without calling it
        /// never set it.
        /// </summary>
        private EnemyPlayerData enenEnemyPlayerData;

        public override void CheckResource()
        {
            PreLoadMap();
        }

        public override void EntryGameMode()
        {
            SoundManager.Instance.PlayBackGroundMusic(BackGroundMusic.BossMusic);
            ChangeMap();
            GameManager.Instance.SetDownCamera();
            enenEnemyPlayerData = PkManager.Instance.GetEnemyPlayerData();
            for (int i = 0; i < enenEnemyPlayerData.RolesData.Count; i++)
            {
                // Factors for i = 0, 1, 2 are 0, -1 and 1, so the first three roles' effects sit
                // at the center and then on either side along GameConst.Vector3Left.
                Vector3 position = GameConst.Vector3Left * (i % 2 * -1 + i / 2);
                ParticleManager.Instance.ShowParticle(ParticleType.EnemyTranserIn, position, null);
            }
            if (enenEnemyPlayerData.EquipedPetId > 0)
            {
                ParticleManager.Instance.ShowParticle(ParticleType.PetTransIn, GameConst.Vector3Forward*2, null);
            }
            if (TutorialManager.Instance.HasMaster)
            {
                MasterPlayer.Instance.Hide();
            }
        }

        public override void ExitGameMode()
        {

        }

        public override void DelayShowForm(bool isPlayerDead)
        {
        }

        public override void SpawnEnemy()
        {
            EnemyManager.Instance.SpawnEnemyPlayer();
        }

        /// <summary>
        /// CrossServerArenaMode, GuildBattleMode and KingBattleMode keep this method, so each of
        /// them reports 0.
        /// </summary>
        public override int GetModeId()
        {
            return 0;
        }

        public void Drop(JsonData data, Action action)
        {
            DropManager.Instance.DropItemAtPos(SetDropData(data), _dropPos);
            LevelManager.Instance.StartCoroutine(LevelManager.Instance.WaitForCollectItems(action));
        }

        private List<BaseItem> SetDropData(JsonData data)
        {
            // With no "d" key, null is passed on to DropItemAtPos.
            if (data.Keys.Contains("d"))
            {
                return DropManager.Instance.GetItemsFromJson(data["d"], true, 5);
            }
            else
            {
                return null;
            }
        }

        public void PlayerFailedTip()
        {
            //是否战力被碾压
            if(PlayerController.Instance.CombatPower >= enenEnemyPlayerData.ServerCombatPower * GameConfigConfig.Get(3125).Value / 100f)
            {
                //专武等级玩家总和
                var playerLv = 0;
                for (int i = 0; i < DataManager.Instance.PlayerData.RolesData.Count; i++)
                {
                    for (int j = 0; j < DataManager.Instance.PlayerData.RolesData[i].SpecialRingsLevel.Length; j++)
                    {
                        playerLv += DataManager.Instance.PlayerData.RolesData[i].SpecialRingsLevel[j];
                    }
                }

                //专武等级敌人总和
                var enemyLv = 0;
                for (int i = 0; i < enenEnemyPlayerData.RolesData.Count; i++)
                {
                    for (int j = 0; j < enenEnemyPlayerData.RolesData[i].SpecialRingsLevel.Length; j++)
                    {
                        enemyLv += enenEnemyPlayerData.RolesData[i].SpecialRingsLevel[j];
                    }
                }

                //玩家平均等级
                var playerRate = playerLv * 1f / DataManager.Instance.PlayerData.RolesData.Count;
                //敌人平均等级
                var enemyRate = enemyLv * 1f / enenEnemyPlayerData.RolesData.Count;
                // Example: averages of 12 and 15 with a configured 80 compare 12 against 12, so
                // the tip shows. A side with no roles divides by zero, which gives NaN and no tip.
                if (playerRate <= enemyRate * GameConfigConfig.Get(3126).Value / 100f)
                {
                    TipControl.Instance.Tip_One(GameConst.StringSpecialRingLvTooLow, true);
                }
            }
        }
    }
}
