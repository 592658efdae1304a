/*
 * Runs the defence game mode: it loads the defence map, spawns up to two rival players fetched
 * from the server, and tells combat code who counts as an enemy or a mate for each fighting camp.
 * EntryGameMode sets up the map, music, form and the main player's state, and starts a timer that
 * calls SpawnOtherPlayers. That method asks the server for defend records, and OnDefenceRankBack
 * records the returned users on DefendHomeManager, then spawns a random one not already in battle.
 * The targeting overrides treat the Justice camp and the Killing1 to Killing10 camps differently,
 * using DefendHomeManager's lists and EnemyManager's enemies. All of this state lives on
 * DefendHomeManager, PlayerController and EnemyManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Enemy;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;

namespace Assets.Scripts.Core.GameModes
{
    /// <summary>
    /// Game mode whose state lives almost entirely on the DefendHomeManager singleton; the two
    /// fields here only track the spawn timer and the last picked rival.
    /// </summary>
    public class DefendHomeMode : BaseGameMode
    {
        /// <summary>
        /// Uid of the rival most recently chosen in OnDefenceRankBack, also copied to
        /// DefendHomeManager.TempPlayerUid.
        /// </summary>
        private long _tempPlayerUid;
        /// <summary>
        /// Id returned by TimerUtil.SetTimeOut, kept so ExitGameMode and PlayerFailed can cancel
        /// the pending rival spawns.
        /// </summary>
        private int _spawnOtherTimer;

        public DefendHomeMode()
        {
        }

        /// <summary>
        /// Preloads the defence map before the mode is entered, so the ChangeMap call in
        /// EntryGameMode uses the same map id.
        /// </summary>
        public override void CheckResource()
        {
            MonoBehaviourSingleton<MapManager>.Instance.PreloadMap(GameConfig.DefenceMapId);
        }

        /// <summary>
        /// Order matters: the map and fight form are set up first, then a rival spawn is tried at
        /// once and again through a timer 3 units later.
        /// </summary>
        public override void EntryGameMode()
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlayBackGroundMusic(BackGroundMusic.BossMusic);
            MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(GameConfig.DefenceMapId);
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIDefenceFightForm);
            SpawnOtherPlayers();
            // The mode starts as a victory; PlayerFailed is the path that reports Defeat through
            // DefendFight.
            MonoBehaviourSingleton<DefendHomeManager>.Instance.PlayerDefenceResult = DefenceResult.Victory;
            MonoBehaviourSingleton<DefendHomeManager>.Instance.ShowActivityPlayers();
            MonoBehaviourSingleton<DefendHomeManager>.Instance.ShowActiveMonster();
            // Calls SetInvisiable with 2.2 so the main player cannot be targeted right after
            // entering.
            MonoBehaviourSingleton<PlayerController>.Instance.SetInvisiable(2.2f);
            // The timer id is stored so both exit paths can remove it and stop further spawn
            // requests.
            _spawnOtherTimer = TimerUtil.SetTimeOut(3f, SpawnOtherPlayers, -1);
            // Killing mode is a flag on the saved defence progress; when set, the main player can
            // also fight other players, and the Justice branches below add
            // DefendHomeManager.Players as targets.
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.IsKillingMode)
            {
                MonoBehaviourSingleton<PlayerController>.Instance.EnableKillingMode(true);
            }
            if (MonoBehaviourSingleton<TutorialManager>.Instance.HasMaster)
            {
                MonoBehaviourSingleton<MasterPlayer>.Instance.Hide();
            }
        }

        /// <summary>
        /// Cancels the spawn timer before clearing players and monsters, so no server reply spawns
        /// a rival into a mode that is shutting down.
        /// </summary>
        public override void ExitGameMode()
        {
            TimerUtil.RemoveTimeOut(_spawnOtherTimer);
            MonoBehaviourSingleton<DefendHomeManager>.Instance.ClearActivityPlayers();
            MonoBehaviourSingleton<DefendHomeManager>.Instance.ClearDefenceMonsters();
            MonoBehaviourSingleton<PlayerController>.Instance.EnableKillingMode(false);
        }

        /// <summary>
        /// Shows the defeat form only when the player died while a defence progress exists and has
        /// not ended; a death after the run ended shows nothing here.
        /// </summary>
        public override void DelayShowForm(bool isPlayerDead)
        {
            var process = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress();
            if (isPlayerDead && process != null && !process.IsEnd())
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIDefenceDefeatForm, 1, MonoBehaviourSingleton<DefendHomeManager>.Instance.GetCurrentEnemyName());
            }
        }

        /// <summary>
        /// The main player's monster is spawned by DefendHomeManager after a delay of 1.
        /// </summary>
        public override void SpawnEnemy()
        {
            TimerUtil.SetTimeOut(1f, MonoBehaviourSingleton<DefendHomeManager>.Instance.SpawnMainPlayerMonster);
        }

        public override void PlayerWin(Vector3 pos)
        {
        }

        /// <summary>
        /// Teardown on defeat: stop rival spawns, close popups and the fight form, report Defeat,
        /// then exit with false.
        /// </summary>
        public override void PlayerFailed()
        {
            TimerUtil.RemoveTimeOut(_spawnOtherTimer);
            MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
            MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UIDefenceFightForm);
            MonoBehaviourSingleton<DefendHomeManager>.Instance.DefendFight(DefenceResult.Defeat);
            MonoBehaviourSingleton<DefendHomeManager>.Instance.Exit(false);
        }

        public override int GetModeId()
        {
            return 0;
        }

        /// <summary>
        /// Requests more rivals only while fewer than two are in battle; for example, after the
        /// second uid is added to BattlePlayerUid, every later call returns before the server
        /// request.
        /// </summary>
        private void SpawnOtherPlayers()
        {
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.BattlePlayerUid.Count >= 2)
            {
                return;
            }
            // No request is made without a running defence progress, or once it has ended.
            var process = MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress();
            if (process == null || process.IsEnd())
            {
                return;
            }
            // The result arrives asynchronously in OnDefenceRankBack.
            ConnectServer.Instance.GetDefendRecord(OnDefenceRankBack);
        }

        /// <summary>
        /// Merges the server's defend records into DefendHomeManager's lists, then spawns one
        /// random rival not yet in battle.
        /// </summary>
        private void OnDefenceRankBack(int code, JsonData jsonData)
        {
            // Any nonzero code is logged and nothing is changed or spawned.
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }
            // Each record is an array; its field 5 is the user id and its field 3 is stored as
            // that user's OtherPlayerProcess value.
            for (var i = 0; i < jsonData.Count; i++)
            {
                var userId = long.Parse(jsonData[i][5].ToJson());
                // Skips the local user and users already in ActivePlayerIds, so repeated replies
                // never add an id twice.
                if (userId != ServerData.gameUseID &&
                    !MonoBehaviourSingleton<DefendHomeManager>.Instance.ActivePlayerIds.Contains((int)jsonData[i][5]))
                {
                    MonoBehaviourSingleton<DefendHomeManager>.Instance.ActivePlayerIds.Add((int) jsonData[i][5]);
                    // The process value is written only for the first record seen for a user;
                    // later records do not overwrite it.
                    if (!MonoBehaviourSingleton<DefendHomeManager>.Instance.OtherPlayerProcess.ContainsKey((int) jsonData[i][5]))
                    {
                        MonoBehaviourSingleton<DefendHomeManager>.Instance.OtherPlayerProcess.Add((int) jsonData[i][5], (int) jsonData[i][3]);
                    }
                }
            }
            // Returns an index into ActivePlayerIds, or -1 when the first ten ids are all already
            // in battle or the list is empty.
            var randomSirceId = GetRandomPlayerId();
            if (randomSirceId != -1)
            {
                // The picked uid is stored both here and on DefendHomeManager, added to
                // BattlePlayerUid (which counts toward the cap of two), then spawned.
                _tempPlayerUid = MonoBehaviourSingleton<DefendHomeManager>.Instance.ActivePlayerIds[randomSirceId];
                MonoBehaviourSingleton<DefendHomeManager>.Instance.TempPlayerUid = _tempPlayerUid;
                MonoBehaviourSingleton<DefendHomeManager>.Instance.BattlePlayerUid.Add(_tempPlayerUid);
                MonoBehaviourSingleton<DefendHomeManager>.Instance.SpawnOtherPlayer(_tempPlayerUid);
            }
        }

        /// <summary>
        /// Picks a random index among the first ten entries of ActivePlayerIds whose id is not yet
        /// in BattlePlayerUid, retrying by recursion until one is hit.
        /// </summary>
        private int GetRandomPlayerId()
        {
            // Random.Range with int bounds excludes the upper bound, so with 15 active ids the
            // index is 0 to 9, and with 4 ids it is 0 to 3.
            var index = Random.Range(0, MonoBehaviourSingleton<DefendHomeManager>.Instance.ActivePlayerIds.Count > 10
                ? 10
                : MonoBehaviourSingleton<DefendHomeManager>.Instance.ActivePlayerIds.Count);
            // This check over the same first ten ids guarantees a free id exists before retrying;
            // with no active ids Any is false and -1 is returned.
            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.ActivePlayerIds.Take(10).Any(id =>
                !MonoBehaviourSingleton<DefendHomeManager>.Instance.BattlePlayerUid.Contains(id)))
            {
                // If the random index is already in battle the method calls itself again and draws
                // a new index; each draw has at least one free index to land on.
                if (!MonoBehaviourSingleton<DefendHomeManager>.Instance.BattlePlayerUid.Contains(MonoBehaviourSingleton<DefendHomeManager>.Instance.ActivePlayerIds[index]))
                {
                    return index;
                }
                else
                {
                    return GetRandomPlayerId();
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the closest living target for a unit at trans in selfCamp, searching candidate
        /// groups in a fixed priority and returning the first group that yields anyone.
        /// </summary>
        public override IDamageable GetNearestEnemy(Transform trans, FightingCamp selfCamp)
        {
            // Comparisons use a strict less-than, so among equal distances the first candidate
            // found wins; for distances 5, 3, 3 the second one is picked.
            var minDis = float.PositiveInfinity;
            BasePlayer enemy = null;
            switch (selfCamp)
            {
                // Justice in killing mode first looks at players of the battle camps, then at
                // DefendHomeManager.Players; only if both give nothing does it fall to monsters.
                case FightingCamp.Justice:
                {
                    if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress() != null &&
                        MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.IsKillingMode)
                    {
                        // Each battle camp is looked up in PlayersWithFightCamps by direct
                        // indexing.
                        foreach (var campPlayers in
                            MonoBehaviourSingleton<DefendHomeManager>.Instance.BattleFightingCamps.Select(
                                fightingCamp =>
                                    MonoBehaviourSingleton<DefendHomeManager>.Instance.PlayersWithFightCamps[
                                        fightingCamp]))
                        {
                            for (var i = 0; i < campPlayers.Count; i++)
                            {
                                if (!campPlayers[i].IsAlive()) continue;
                                var tmpDis = Vector3.Distance(trans.position, campPlayers[i].CacheTransform.position);
                                if (!(tmpDis < minDis)) continue;
                                enemy = campPlayers[i];
                                minDis = tmpDis;
                            }
                        }
                        // Returning here gives other players priority over monsters even when a
                        // monster is closer.
                        if (enemy != null)
                        {
                            return enemy;
                        }

                        // minDis is still infinity here, because the previous search found nobody.
                        for (var i = 0; i < MonoBehaviourSingleton<DefendHomeManager>.Instance.Players.Count; i++)
                        {
                            if (!MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].IsAlive()) continue;
                            var tmpDis = Vector3.Distance(trans.position,
                                MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].CacheTransform.position);
                            if (!(tmpDis < minDis)) continue;
                            enemy = MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i];
                            minDis = tmpDis;
                        }
                        if (enemy != null)
                        {
                            return enemy;
                        }
                    }
                    // Without killing mode, or with no living player found, the Justice camp only
                    // targets defence monsters owned by the main player's PlayerData.
                    IDamageable best = null;
                    var allEnemies = MonoBehaviourSingleton<EnemyManager>.Instance.GetAllEnemies(selfCamp);
                    for (var i = 0; i < allEnemies.Count; i++)
                    {
                        if (!allEnemies[i].IsAlive()) continue;
                        if (allEnemies[i] == null) { continue; }
                        // Enemies without a DefenceMonster component, or owned by someone else,
                        // are never chosen.
                        var defenceMonster = allEnemies[i].GeTransform().GetComponent<DefenceMonster>();
                        if (defenceMonster != null && defenceMonster.OwnerPlayer == MonoBehaviourSingleton<PlayerController>.Instance.MainPlayer.PlayerData)
                        {
                            var tmpDis = Vector3.Distance(trans.position, allEnemies[i].GeTransform().position);
                            if (tmpDis < minDis)
                            {
                                best = allEnemies[i];
                                minDis = tmpDis;
                            }
                        }
                    }
                    return best;
                }
                // Rival camps target, in order, the main player's own players, then players of the
                // other battle camps, then DefendHomeManager.Players, then their own monsters
                // after the switch.
                case FightingCamp.Killing1:
                case FightingCamp.Killing2:
                case FightingCamp.Killing3:
                case FightingCamp.Killing4:
                case FightingCamp.Killing5:
                case FightingCamp.Killing6:
                case FightingCamp.Killing7:
                case FightingCamp.Killing8:
                case FightingCamp.Killing9:
                case FightingCamp.Killing10:
                {
                    // GetPlayer(i) returns the same entry as the matching element of this list, so
                    // enemy keeps the closest one.
                    var mainCasePlayers = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayers();
                    for (var i = 0; i < mainCasePlayers.Count; i++)
                    {
                        if (!mainCasePlayers[i].IsAlive()) continue;
                        var tmpDis = Vector3.Distance(trans.position, mainCasePlayers[i].GeTransform().position);
                        if (!(tmpDis < minDis)) continue;
                        enemy = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayer(i);
                        minDis = tmpDis;
                    }
                    if (enemy != null)
                    {
                        return enemy;
                    }

                    for (var i = 0; i < MonoBehaviourSingleton<DefendHomeManager>.Instance.BattleFightingCamps.Count; i++)
                    {
                        // A unit never targets players of its own battle camp in this pass.
                        if (selfCamp == MonoBehaviourSingleton<DefendHomeManager>.Instance.BattleFightingCamps[i])
                            continue;
                        {
                            var campPlayers =
                                MonoBehaviourSingleton<DefendHomeManager>.Instance.PlayersWithFightCamps[
                                    MonoBehaviourSingleton<DefendHomeManager>.Instance.BattleFightingCamps[i]];
                            for (var j = 0; j < campPlayers.Count; j++)
                            {
                                if (!campPlayers[j].IsAlive()) continue;
                                var tmpDis = Vector3.Distance(trans.position, campPlayers[j].CacheTransform.position);
                                if (!(tmpDis < minDis)) continue;
                                enemy = campPlayers[j];
                                minDis = tmpDis;
                            }
                        }
                    }
                    if (enemy != null)
                    {
                        return enemy;
                    }

                    // This pass has no camp check, unlike the previous one.
                    for (var i = 0; i < MonoBehaviourSingleton<DefendHomeManager>.Instance.Players.Count; i++)
                    {
                        if (!MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].IsAlive()) continue;
                        var tmpDis = Vector3.Distance(trans.position,
                            MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].CacheTransform.position);
                        if (!(tmpDis < minDis)) continue;
                        enemy = MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i];
                        minDis = tmpDis;
                    }
                    if (enemy != null)
                    {
                        return enemy;
                    }
                    // Falls through to the monster search below, which is also the only path for
                    // any camp not listed in this switch.
                    break;
                }                
            }
            // A separate best distance is used so the monster search starts fresh.
            var best1 = float.PositiveInfinity;
            IDamageable defenceBest = null;
            var aimPlayers = MonoBehaviourSingleton<DefendHomeManager>.Instance.OtherPlayerMonsters;
            // Monsters are matched to the searching unit's own PlayerData, so a rival only attacks
            // monsters belonging to it.
            var player = trans.GetComponent<BasePlayer>();
            for (var i = 0; i < aimPlayers.Count; i++)
            {
                if (!aimPlayers[i].IsAlive()) continue;
                if (aimPlayers[i] == null) { continue; }
                // Every entry of OtherPlayerMonsters is read as carrying a DefenceMonster
                // component here.
                if (aimPlayers[i].GeTransform().GetComponent<DefenceMonster>().OwnerPlayer != player.PlayerData) continue;
                var tmpDis = Vector3.Distance(trans.position, aimPlayers[i].GeTransform().position);
                // Equal or longer distances are skipped, keeping the earlier candidate on ties.
                if (tmpDis >= best1) continue;
                defenceBest = aimPlayers[i];
                best1 = tmpDis;
            }
            return defenceBest;
        }

        /// <summary>
        /// Collects every target strictly closer than distance to pos, using the same camp rules as
        /// GetNearestEnemy but returning all matches instead of the closest.
        /// </summary>
        public override List<IDamageable> GetEnemiesInDis(Vector3 pos, float distance, FightingCamp selfCamp)
        {
            List<IDamageable> enemies;
            switch (selfCamp)
            {
                // Justice gets the main player's owned defence monsters in range; this loop does
                // not check IsAlive.
                case FightingCamp.Justice:
                    enemies = new List<IDamageable>();
                    List<IDamageable> allEnemies = MonoBehaviourSingleton<EnemyManager>.Instance.GetAllEnemies(selfCamp);
                    for (var i = 0; i < allEnemies.Count; i++)
                    {
                        var defenceMonster = allEnemies[i].GeTransform().GetComponent<DefenceMonster>();
                        // Both ownership and range must hold; a monster exactly at distance is
                        // excluded.
                        if (defenceMonster != null && defenceMonster.OwnerPlayer == MonoBehaviourSingleton<PlayerController>.Instance.MainPlayer.PlayerData && Vector3.Distance(pos, allEnemies[i].GeTransform().position) < distance)
                        { 
                            enemies.Add(allEnemies[i]);
                        }
                    }
                    // In killing mode, living players of DefendHomeManager.Players in range are
                    // appended after the monsters.
                    if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress() != null && MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.IsKillingMode)
                    {
                        for (var i = 0; i < MonoBehaviourSingleton<DefendHomeManager>.Instance.Players.Count; i++)
                        {
                            if (!MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].IsAlive()) continue;
                            if (Vector3.Distance(pos, MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].GeTransform().position) < distance)
                            {
                                enemies.Add(MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i]);
                            }
                        }
                    }
                    return enemies;
                // Rival camps start from PlayerController's players in range, then add living
                // DefendHomeManager players of any other camp.
                case FightingCamp.Killing1:
                case FightingCamp.Killing2:
                case FightingCamp.Killing3:
                case FightingCamp.Killing4:
                case FightingCamp.Killing5:
                case FightingCamp.Killing6:
                case FightingCamp.Killing7:
                case FightingCamp.Killing8:
                case FightingCamp.Killing9:
                case FightingCamp.Killing10:
                    enemies = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayersInDis(pos, distance);
                    for (var i = 0; i < MonoBehaviourSingleton<DefendHomeManager>.Instance.Players.Count; i++)
                    {
                        // Players in the same camp as selfCamp are left out, along with dead ones
                        // and those at or beyond distance.
                        if (MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].FightingCamp != selfCamp && MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].IsAlive() && Vector3.Distance(pos, MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].GeTransform().position) < distance)
                        {
                            enemies.Add(MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i]);
                        }
                    }
                    return enemies;
                // Other camps use EnemyManager's own rules.
                default:
                    return MonoBehaviourSingleton<EnemyManager>.Instance.GetEnemiesInDis(pos, distance, selfCamp);
            }
        }

        /// <summary>
        /// Same camp rules as GetEnemiesInDis without the distance limit.
        /// </summary>
        public override List<IDamageable> GetAllEnemies(FightingCamp selfCamp)
        {
            List<IDamageable> enemies;
            switch (selfCamp)
            {
                // Justice: the main player's owned defence monsters, plus living DefendHomeManager
                // players when killing mode is on.
                case FightingCamp.Justice:
                    enemies = new List<IDamageable>();
                    List<IDamageable> allEnemies = MonoBehaviourSingleton<EnemyManager>.Instance.GetAllEnemies(selfCamp);
                    for (var i = 0; i < allEnemies.Count; i++)
                    {
                        var defenceMonster = allEnemies[i].GeTransform().GetComponent<DefenceMonster>();
                        if (defenceMonster != null && defenceMonster.OwnerPlayer == MonoBehaviourSingleton<PlayerController>.Instance.MainPlayer.PlayerData)
                        {
                            enemies.Add(allEnemies[i]);
                        }
                    }
                    // Player targets are included only while a defence progress exists and its
                    // PlayerData is in killing mode.
                    if (MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress() != null && MonoBehaviourSingleton<DefendHomeManager>.Instance.GetDefenceProgress().PlayerData.IsKillingMode)
                    {
                        for (var i = 0; i < MonoBehaviourSingleton<DefendHomeManager>.Instance.Players.Count; i++)
                        {
                            if (MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].IsAlive())
                            {
                                enemies.Add(MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i]);
                            }
                        }
                    }
                    return enemies;
                // Rival camps: the list from PlayerController.GetPlayers with living
                // DefendHomeManager players of other camps appended to it.
                case FightingCamp.Killing1:
                case FightingCamp.Killing2:
                case FightingCamp.Killing3:
                case FightingCamp.Killing4:
                case FightingCamp.Killing5:
                case FightingCamp.Killing6:
                case FightingCamp.Killing7:
                case FightingCamp.Killing8:
                case FightingCamp.Killing9:
                case FightingCamp.Killing10:
                    // The appends below go onto the list GetPlayers returns.
                    enemies = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayers();
                    for (var i = 0; i < MonoBehaviourSingleton<DefendHomeManager>.Instance.Players.Count; i++)
                    {
                        if (MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].FightingCamp != selfCamp && MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i].IsAlive())
                        {
                            enemies.Add(MonoBehaviourSingleton<DefendHomeManager>.Instance.Players[i]);
                        }
                    }
                    return enemies;
                // Other camps defer to EnemyManager.
                default:
                    return MonoBehaviourSingleton<EnemyManager>.Instance.GetAllEnemies(selfCamp);
            }
        }

        /// <summary>
        /// Mates for a rival camp are the players registered under that camp in
        /// PlayersWithFightCamps; other camps defer to EnemyManager.
        /// </summary>
        public override List<IDamageable> GetAllMate(FightingCamp selfCamp)
        {
            switch (selfCamp)
            {
                case FightingCamp.Killing1:
                case FightingCamp.Killing2:
                case FightingCamp.Killing3:
                case FightingCamp.Killing4:
                case FightingCamp.Killing5:
                case FightingCamp.Killing6:
                case FightingCamp.Killing7:
                case FightingCamp.Killing8:
                case FightingCamp.Killing9:
                case FightingCamp.Killing10:
                    List<IDamageable> allMate;
                    // A camp with no entry yields an empty list rather than a failed dictionary
                    // lookup.
                    if (MonoBehaviourSingleton<DefendHomeManager>.Instance.PlayersWithFightCamps.ContainsKey(selfCamp))
                    {
                        var campPlayers = MonoBehaviourSingleton<DefendHomeManager>.Instance.PlayersWithFightCamps[selfCamp];
                        // Returns a new list with the capacity set, so callers can change it
                        // without altering PlayersWithFightCamps.
                        allMate = new List<IDamageable>(campPlayers.Count);
                        for (var i = 0; i < campPlayers.Count; i++)
                        {
                            allMate.Add(campPlayers[i]);
                        }
                    }
                    else
                    {
                        // Empty result when the camp has no registered players, for example a
                        // Killing camp not used in this battle.
                        allMate = new List<IDamageable>();
                    }
                    return allMate;
                default:
                    return MonoBehaviourSingleton<EnemyManager>.Instance.GetAllMate(selfCamp);
            }
        }
    }
}
