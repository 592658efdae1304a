/*
 * Runs the shared flow for boss dungeons. Each subclass supplies a map, a boss and the boss's
 * stats, and this base class drives loading, entry, the result request and the reward or failure
 * screens. CheckResource preloads the map and then the boss, and EntryGameMode switches the music,
 * map and camera and plays the entry particle. On a win, the kill position is kept in _tempPos and
 * the battle logs go to GetQuestFight only if DamageManager's client check passes. DugeonBack then
 * turns the server's JSON into dropped items, inventory additions and a win message. A loss sends
 * an empty log, and GetFailedBack picks the failure form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Player;
using LitJson;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Core.GameModes.Dungeon
{
    /// <summary>
    ///     关卡副本基类
    /// </summary>
    public abstract class BaseDungenMode : BaseGameMode
    {
        // 副本id
        protected int DungenId;

        /// <summary>
        /// Kill position saved by PlayerWin. DugeonBack receives only a code and JSON, so it reads
        /// this field to know where to drop items.
        /// </summary>
        private Vector3 _tempPos;

        public BaseDungenMode(int id)
        {
            DungenId = id;
        }

        /// <summary>
        /// Subclasses preload the boss and map from their own config row keyed by DungenId.
        /// </summary>
        protected abstract void PreLoadBoss();
        protected abstract void PreLoadMap();

        protected abstract void ChangeMap();

        public override void CheckResource()
        {
            // The map is preloaded before the boss. Both calls only load; the actual map switch
            // happens in EntryGameMode.
            PreLoadMap();
            PreLoadBoss();
        }

        public override void EntryGameMode()
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlayBackGroundMusic(BackGroundMusic.BossMusic);
            ChangeMap();
            MonoBehaviourSingleton<GameManager>.Instance.SetDownCamera();
            MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(ParticleType.EnemyTranserIn,
                GameConst.Vector3Zero, null);
            // When the tutorial reports a master, MasterPlayer is hidden. ExitGameMode is empty,
            // so this class never shows it again.
            if (MonoBehaviourSingleton<TutorialManager>.Instance.HasMaster)
            {
                MonoBehaviourSingleton<MasterPlayer>.Instance.Hide();
            }
        }

        public override void ExitGameMode()
        {
        }

        public override void DelayShowForm(bool isPlayerDead)
        {
            // Default result form for dungeons; isPlayerDead is ignored. EquipmentDungeon
            // overrides this with its own form.
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRiftTypeForm);
        }

        protected abstract int GetDungeonBossId();

        public override void PlayerWin(Vector3 pos)
        {
            _tempPos = pos;
            // Results go to the server only when the client-side damage check passes. Otherwise
            // error 801 is shown, no callback runs and no drops happen.
            if (MonoBehaviourSingleton<DamageManager>.Instance.IsPassClient())
            {
                // The first argument is 1 here, while PlayerFailed sends 0.
                ConnectServer.Instance.GetQuestFight(1,
                    MonoBehaviourSingleton<DamageManager>.Instance.GetBattleLogs(), DugeonBack);
            }
            else
            {
                ErrorCode.ErrorTip(801);
            }
        }

        private void DugeonBack(int code, JsonData jsonData)
        {
            switch (code)
            {
                case 0:
                    // Only the equipment dungeon reads "y". Its first entry, when the array is
                    // non-empty and the entry is non-null, is cast to int and stored through
                    // SetDungeonTimes.
                    if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.EquipDungeon)) // 如果是装备副本
                    {
                        if (jsonData.Keys.Contains("y")) // 如果有y节点
                        {
                            if (jsonData["y"].Count > 0) // 如果y节点还有长度
                            {
                                if (
                                    jsonData["y"][0] != null)
                                {
                                    MonoBehaviourSingleton<DataManager>.Instance.PlayerData.SetDungeonTimes(
                                        (int) jsonData["y"][0]);
                                }
                            }
                        }
                    }
                    // baseItems is parsed from "d" with flag false and the fixed value 5. It is
                    // the list shown by WaitForCollect and, for the equipment dungeon, the list
                    // dropped on the ground.
                    var baseItems = MonoBehaviourSingleton<DropManager>.Instance.GetItemsFromJson(jsonData["d"], false,
                        5);

                    // If "d" parses to no items, or to fewer items than it has entries, the "f"
                    // node is checked. When "f" exists, its overflow equipment is appended, the
                    // TIP_FULLBAG_MAIL tip is shown and the mail red dot is set. Example: "d" has
                    // 4 entries but 3 parse, so the "f" items are added to those 3.
                    if (baseItems.Count == 0 || baseItems.Count != jsonData["d"].Count)
                    {
                        if (jsonData.Keys.Contains("f"))
                        {
                            baseItems.AddRange(
                                MonoBehaviourSingleton<DropManager>.Instance.GetOverflowEquipFromJson(jsonData["f"]));
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_FULLBAG_MAIL,true);
                            MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotActive(RedDotType.MailRed, 1);
                        }
                    }

                    // Other dungeons parse "d" again with flag true and the count from
                    // GetDungeonDropCount(DungenId), then drop that list and clear it. In this
                    // branch the overflow items in baseItems are shown in the win message but are
                    // not dropped.
                    if (!MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.EquipDungeon))
                    {
                        var uiItems =
                            MonoBehaviourSingleton<DropManager>.Instance.GetItemsFromJson(jsonData["d"], true,
                                MonoBehaviourSingleton<GameManager>.Instance.GetDungeonDropCount(DungenId));
                        MonoBehaviourSingleton<DropManager>.Instance.DropItemAtPos(uiItems, _tempPos);
                        uiItems.Clear();
                    }
                    else
                    {
                        MonoBehaviourSingleton<DropManager>.Instance.DropItemAtPos(baseItems, _tempPos);
                    }

                    // The win text names the boss through MonsterConfig, using the id from the
                    // subclass. The "d" items are added to the inventory before the collect
                    // coroutine starts.
                    var monsterConfig = MonsterConfig.Get(GetDungeonBossId());
                    MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"],false);
                    MonoBehaviourSingleton<LevelManager>.Instance.StartCoroutine(
                        MonoBehaviourSingleton<LevelManager>.Instance.WaitForCollect(
                            string.Format(GameConst.StringWin, monsterConfig.MonsterTitle,
                                monsterConfig.MonsterName), baseItems));
                    break;
                // Code 1037 shows a confirm form whose OK action is ErrorCode.OutOfGame.
                case 1037:
                    Action okAction = ErrorCode.OutOfGame;
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm,
                        GameConst.StringInvalidBattle, okAction);
                    break;
                default:
                    // Any other code is logged and shown through ErrorTip, and nothing is dropped
                    // or added.
                    Debug.LogWarning("Error:" + code);
                    ErrorCode.ErrorTip(code);
                    break;
            }
        }


        public override void PlayerFailed()
        {
            // A loss sends an empty JSON object instead of battle logs and skips the client damage
            // check.
            ConnectServer.Instance.GetQuestFight(0, // 未通过
                "{}", GetFailedBack);
        }

        private void GetFailedBack(int code, JsonData arg2)
        {
            switch (code)
            {
                case 0:
                    // On success, the failed form names the boss taken from GetDungeonBossId.
                    var monsterConfig = MonsterConfig.Get(GetDungeonBossId());
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UILevelFailedForm,
                        string.Format(GameConst.StringFailed, monsterConfig.MonsterTitle,
                            monsterConfig.MonsterName));
                    break;
                // Code 847 only shows its tip, without the failed form.
                case 847:
                    ErrorCode.ErrorTip(code);
                    break;
                default:
                    // Any other code hands control to LevelManager.DelayPlayerFailed with 1.0f and
                    // logs the code.
                    MonoBehaviourSingleton<LevelManager>.Instance.DelayPlayerFailed(1.0f);
                    Debug.LogError("Failed Dungeon:" + code);
                    break;
            }
        }

        public override int GetModeId()
        {
            // The mode id is the dungeon id passed to the constructor.
            return DungenId;
        }
    }
}
