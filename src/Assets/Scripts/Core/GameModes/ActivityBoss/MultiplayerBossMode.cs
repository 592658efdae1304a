/*
 * Runs a world-boss fight on a shared map where other players, loaded from the server, fight
 * beside or against the local player. CheckResource caches the boss progress and preloads the map
 * and boss. EntryGameMode builds the scene and, if battle players already exist, spawns the boss
 * and shows them. SpawnEnemy then starts a timer: its callback asks the server for the boss
 * record, picks a player not yet fighting, and loads that player's data to spawn them. The
 * targeting overrides merge enemy-manager results with the activity players, according to the
 * caller's camp and killing mode.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.ActivityBoss;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Core.GameModes.ActivityBoss
{
    public class MultiplayerBossMode : BaseGameMode
    {
        /// <summary>
        /// Uid of the player chosen in OnBossRankBack. GetUserDataBack reads it when that player's
        /// data arrives, so it links the two callbacks.
        /// </summary>
        private long _tempPlayerUid;

        /// <summary>
        /// Handle from TimerUtil.SetTimeOut, kept so ExitGameMode and PlayerFailed can cancel the
        /// spawn callback.
        /// </summary>
        private int _spawnOtherTimer;
        /// <summary>
        /// Born-position index for the next spawned player; it is seeded with the count of battle
        /// players already present. Being non-zero also tells SpawnEnemy that SpawnMultiBoss has
        /// already spawned the boss.
        /// </summary>
        private int _otherBornIndex;

        /// <summary>
        /// Set in CheckResource. EntryGameMode and the targeting methods dereference it without a
        /// null check, so CheckResource must run first and return a progress.
        /// </summary>
        private BossProgress _bossProgress;

        public MultiplayerBossMode()
        {
        }

        /// <summary>
        /// Only preloads the map here; the switch to it happens in EntryGameMode. The boss is
        /// preloaded only when progress exists.
        /// </summary>
        public override void CheckResource()
        {
            MonoBehaviourSingleton<MapManager>.Instance.PreloadMap(GameConfig.WorldBossMapId);
            _bossProgress = MonoBehaviourSingleton<ActivityBossManager>.Instance.GetWorldBossProgress();
            if (_bossProgress != null)
            {
                MonoBehaviourSingleton<EnemyManager>.Instance.PreloadBoss(_bossProgress.CurrentBossData.GetBossId(), null);
            }
        }

        public override void EntryGameMode()
        {
            // Damage logs are cleared before the fight so totals start from this session.
            MonoBehaviourSingleton<DamageManager>.Instance.ClearLogs();
            MonoBehaviourSingleton<MapManager>.Instance.ChangeMap(GameConfig.WorldBossMapId);
            MonoBehaviourSingleton<SoundManager>.Instance.PlayBackGroundMusic(BackGroundMusic.BossMusic);
            MonoBehaviourSingleton<GameManager>.Instance.SetWorldBossCameraSize();
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBossFightForm);
            // Runs before killing mode is enabled, so the boss is already spawned when the
            // player's camp mode changes.
            SpawnMultiBoss();
            if (_bossProgress.PlayerData.IsKillingMode)
            {
                MonoBehaviourSingleton<PlayerController>.Instance.EnableKillingMode(true);
            }

            // The tutorial master player, if present, is hidden for the boss fight.
            if (MonoBehaviourSingleton<TutorialManager>.Instance.HasMaster)
            {
                MonoBehaviourSingleton<MasterPlayer>.Instance.Hide();
            }
        }

        public override void ExitGameMode()
        {
            // Cancels pending spawns first, so no callback adds a player after the activity
            // players are cleared.
            TimerUtil.RemoveTimeOut(_spawnOtherTimer);
            MonoBehaviourSingleton<ActivityBossManager>.Instance.ClearActivityPlayers();
            MonoBehaviourSingleton<PlayerController>.Instance.EnableKillingMode(false);
        }

        /// <summary>
        /// Left empty; this mode shows no delayed form.
        /// </summary>
        public override void DelayShowForm(bool isPlayerDead)
        {
        }

        public override void SpawnEnemy()
        {
            // When SpawnMultiBoss found existing battle players it already spawned the boss, so
            // this spawns it only when the index is still 0.
            if (_otherBornIndex == 0)
            {
                MonoBehaviourSingleton<EnemyManager>.Instance.SpawnWorldBoss((int)_bossProgress.BossServerId);
            }

            // The first spawn attempt comes 3 seconds later; the timer handle is stored for
            // cancelling.
            _spawnOtherTimer = TimerUtil.SetTimeOut(3.0f, SpawnOtherPlayers, -1);
        }

        private void SpawnMultiBoss()
        {
            // For example, 2 uids already in BattlePlayerUid give index 2, so the next spawned
            // player takes born slot 2.
            _otherBornIndex = MonoBehaviourSingleton<ActivityBossManager>.Instance.BattlePlayerUid.Count;
            if (_otherBornIndex > 0)
            {
                // Gives the local player 2.2 seconds of invisibility while the existing players
                // and the boss appear.
                MonoBehaviourSingleton<PlayerController>.Instance.SetInvisiable(2.2f);
                MonoBehaviourSingleton<ActivityBossManager>.Instance.ShowActivityPlayers();
                MonoBehaviourSingleton<EnemyManager>.Instance.SpawnWorldBoss((int)_bossProgress.BossServerId);
                // The boss is aimed at a random shown player. Unity's int Random.Range excludes
                // the upper bound, so the index runs from 0 to Count - 1.
                if (MonoBehaviourSingleton<EnemyManager>.Instance.CurrentBoss != null &&
                    MonoBehaviourSingleton<ActivityBossManager>.Instance.Players.Count > 0)
                {
                    int playeaId = Random.Range(0, MonoBehaviourSingleton<ActivityBossManager>.Instance.Players.Count);
                    MonoBehaviourSingleton<EnemyManager>.Instance.CurrentBoss.AttackPlayer(
                        MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[playeaId]);
                }
            }
        }

        /// <summary>
        /// Left empty; victory is not handled in this mode.
        /// </summary>
        public override void PlayerWin(Vector3 pos)
        {
        }

        /// <summary>
        /// Stops further spawns, clears the fight UI, then leaves through the boss manager with
        /// false as the second argument.
        /// </summary>
        public override void PlayerFailed()
        {
            TimerUtil.RemoveTimeOut(_spawnOtherTimer);
            MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
            MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UIBossFightForm);
            MonoBehaviourSingleton<ActivityBossManager>.Instance.ExitBoss(_bossProgress, false);
        }

        public override int GetModeId()
        {
            return 0;
        }

        /// <summary>
        /// Asks for the boss record only while the battle holds fewer players than the configured
        /// limit and the boss fight is still running; otherwise it does nothing.
        /// </summary>
        private void SpawnOtherPlayers()
        {
            if (MonoBehaviourSingleton<ActivityBossManager>.Instance.BattlePlayerUid.Count <
                MonoBehaviourSingleton<DataManager>.Instance.LimitWorldBossPlayer)
            {
                if (_bossProgress != null && !_bossProgress.IsBossEnd())
                {
                    ConnectServer.Instance.GetBossRecord((int)_bossProgress.BossServerId, OnBossRankBack);
                }
            }
        }

        /// <summary>
        /// Handles the boss record: merges new player ids into ActivePlayerIds, then picks one not
        /// yet fighting and requests their data.
        /// </summary>
        private void OnBossRankBack(int code, JsonData jsonData)
        {
            if (code == 0)
            {
                for (int i = 0; i < jsonData.Count; i++)
                {
                    // Field 2 of each record is read as a player id. The local user's id and ids
                    // already in ActivePlayerIds are skipped, so the list gains no duplicates from
                    // repeated calls.
                    if (long.Parse(jsonData[i][2].ToJson()) != ServerData.gameUseID &&
                        !MonoBehaviourSingleton<ActivityBossManager>.Instance.ActivePlayerIds.Contains(
                            long.Parse(jsonData[i][2].ToJson())))
                    {
                        MonoBehaviourSingleton<ActivityBossManager>.Instance.ActivePlayerIds.Add((int)jsonData[i][2]);
                    }
                }

                int randomId = GetRandomPlayerId();
                if (randomId != -1)
                {
                    _tempPlayerUid = MonoBehaviourSingleton<ActivityBossManager>.Instance.ActivePlayerIds[randomId];
                    // The uid goes into BattlePlayerUid before its data arrives, so later calls to
                    // GetRandomPlayerId and the limit check in SpawnOtherPlayers already count it.
                    MonoBehaviourSingleton<ActivityBossManager>.Instance.BattlePlayerUid.Add(_tempPlayerUid);
                    ConnectServer.Instance.GetOtherUsetData(_tempPlayerUid, GetUserDataBack);
                }
            }
            else
            {
                // On a non-zero code the error is only logged; no player is spawned this round.
                Debug.LogError(code);
            }
        }

        /// <summary>
        /// Returns an index among the first ten ActivePlayerIds whose id is not yet in
        /// BattlePlayerUid, or -1 when all ten (or an empty list) are taken. If the random pick is
        /// taken it calls itself again. For example, with 3 ids and two fighting it retries until
        /// it draws the free one.
        /// </summary>
        private int GetRandomPlayerId()
        {
            int randomId =
                Random.Range(0,
                    MonoBehaviourSingleton<ActivityBossManager>.Instance.ActivePlayerIds.Count > 10
                        ? 10
                        : MonoBehaviourSingleton<ActivityBossManager>.Instance.ActivePlayerIds.Count);
            // This check ensures a free id exists among the candidates before the retry, so the
            // recursion can end.
            if (MonoBehaviourSingleton<ActivityBossManager>.Instance.ActivePlayerIds.Take(10).Any(id =>
                !MonoBehaviourSingleton<ActivityBossManager>.Instance.BattlePlayerUid.Contains(id)))
            {
                if (MonoBehaviourSingleton<ActivityBossManager>.Instance.BattlePlayerUid.Contains(
                    MonoBehaviourSingleton<ActivityBossManager>.Instance.ActivePlayerIds[randomId]))
                {
                    return GetRandomPlayerId();
                }
                else
                {
                    return randomId;
                }
            }

            return -1;
        }

        /// <summary>
        /// Builds the player chosen in OnBossRankBack from the returned data and places them at the
        /// born position for the current index.
        /// </summary>
        private void GetUserDataBack(int code, JsonData jsonStr)
        {
            if (code == 0)
            {
                if (jsonStr != null)
                {
                    EnemyPlayerData playerData =
                        MonoBehaviourSingleton<PkManager>.Instance.SetEnemyPlayerData(_tempPlayerUid, jsonStr);
                    playerData.UserId = _tempPlayerUid;
                    Vector3 randomBornPos =
                        MonoBehaviourSingleton<ActivityBossManager>.Instance.GetRandomBornPos(_otherBornIndex);
                    // Advances the index so the next spawned player takes the next born position.
                    _otherBornIndex++;
                    MonoBehaviourSingleton<ActivityBossManager>.Instance.BornPlayer(playerData, randomBornPos,
                        _tempPlayerUid);
                }
            }
            else
            {
                Debug.LogError(code);
            }
        }

        /// <summary>
        /// Picks a target by camp. Justice searches activity players only in killing mode, and
        /// Killing camps search everyone outside their own camp. Any search that finds nothing
        /// falls back to the enemy manager, except the Evils branch.
        /// </summary>
        public override IDamageable GetNearestEnemy(Transform trans, FightingCamp selfCamp)
        {
            float distance = float.PositiveInfinity;

            BasePlayer player = null;

            switch (selfCamp)
            {
                case FightingCamp.Justice:

                    // Outside killing mode the local side has no player targets, so control breaks
                    // to the enemy-manager fallback.
                    if (_bossProgress.PlayerData.IsKillingMode)
                    {
                        for (int i = 0;
                            i < MonoBehaviourSingleton<ActivityBossManager>.Instance.BattleFightingCamps.Count;
                            i++)
                        {
                            // Nearest living player across all battle camps; the result is
                            // returned as soon as any is found.
                            List<BasePlayer> davis =
                                MonoBehaviourSingleton<ActivityBossManager>.Instance.PlayersWithFightCamps[
                                    MonoBehaviourSingleton<ActivityBossManager>.Instance.BattleFightingCamps[i]];
                            for (int j = 0; j < davis.Count; j++)
                            {
                                if (davis[j].IsAlive())
                                {
                                    float disTemp = Vector3.Distance(trans.position, davis[j].CacheTransform.position);
                                    if (disTemp < distance)
                                    {
                                        player = davis[j];
                                        distance = disTemp;
                                    }
                                }
                            }
                        }

                        if (player != null)
                        {
                            return player;
                        }

                        // Second pass over the activity players list, used only when no camp
                        // member was alive.
                        for (int i = 0; i < MonoBehaviourSingleton<ActivityBossManager>.Instance.Players.Count; i++)
                        {
                            if (MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].IsAlive())
                            {
                                float userDistance = Vector3.Distance(trans.position,
                                    MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].CacheTransform
                                        .position);
                                if (userDistance < distance)
                                {
                                    player = MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i];
                                    distance = userDistance;
                                }
                            }
                        }

                        if (player != null)
                        {
                            return player;
                        }
                    }

                    break;
                // Evils returns the first living controller player in list order, not the nearest.
                // Only if none is alive does it take the nearest activity player. It returns that
                // result even when it is null, without the enemy-manager fallback.
                case FightingCamp.Evils:

                    List<IDamageable> badPlayers = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayers();
                    for (int i = 0; i < badPlayers.Count; i++)
                    {
                        if (badPlayers[i].IsAlive())
                        {
                            return badPlayers[i];
                        }
                    }

                    for (int i = 0; i < MonoBehaviourSingleton<ActivityBossManager>.Instance.Players.Count; i++)
                    {
                        if (MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].IsAlive())
                        {
                            float userDis = Vector3.Distance(trans.position,
                                MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].CacheTransform
                                    .position);
                            if (userDis < distance)
                            {
                                player = MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i];
                                distance = userDis;
                            }
                        }
                    }

                    return player;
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

                    // Killing camps prefer the nearest living controller player. Distance stays at
                    // infinity when none is alive, so the later passes start fresh.
                    List<IDamageable> allPlayers = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayers();
                    for (int i = 0; i < allPlayers.Count; i++)
                    {
                        if (allPlayers[i].IsAlive())
                        {
                            float allDis = Vector3.Distance(trans.position, allPlayers[i].GeTransform().position);
                            if (allDis < distance)
                            {
                                player = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayer(i);
                                distance = allDis;
                            }
                        }
                    }

                    if (player != null)
                    {
                        return player;
                    }

                    for (int i = 0;
                        i < MonoBehaviourSingleton<ActivityBossManager>.Instance.BattleFightingCamps.Count;
                        i++)
                    {
                        // Players in the caller's own camp are skipped, so only other camps are
                        // targeted.
                        if (selfCamp !=
                            MonoBehaviourSingleton<ActivityBossManager>.Instance.BattleFightingCamps[i])
                        {
                            List<BasePlayer> activityPlayers =
                                MonoBehaviourSingleton<ActivityBossManager>.Instance.PlayersWithFightCamps[
                                    MonoBehaviourSingleton<ActivityBossManager>.Instance.BattleFightingCamps[i]];
                            for (int j = 0; j < activityPlayers.Count; j++)
                            {
                                if (activityPlayers[j].IsAlive())
                                {
                                    float disTemp = Vector3.Distance(trans.position,
                                        activityPlayers[j].CacheTransform.position);
                                    if (disTemp < distance)
                                    {
                                        player = activityPlayers[j];
                                        distance = disTemp;
                                    }
                                }
                            }
                        }
                    }

                    if (player != null)
                    {
                        return player;
                    }

                    for (int i = 0; i < MonoBehaviourSingleton<ActivityBossManager>.Instance.Players.Count; i++)
                    {
                        if (MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].IsAlive())
                        {
                            float userDistance = Vector3.Distance(trans.position,
                                MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].CacheTransform
                                    .position);
                            if (userDistance < distance)
                            {
                                player = MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i];
                                distance = userDistance;
                            }
                        }
                    }

                    if (player != null)
                    {
                        return player;
                    }

                    break;
            }

            return MonoBehaviourSingleton<EnemyManager>.Instance.GetNearestEnemy(trans, selfCamp);
        }

        /// <summary>
        /// Gathers living targets strictly closer than distance. Justice adds activity players to
        /// the enemy-manager list in killing mode. Killing camps add other-camp activity players to
        /// the controller's players. Other camps use only the enemy manager.
        /// </summary>
        public override List<IDamageable> GetEnemiesInDis(Vector3 pos, float distance, FightingCamp selfCamp)
        {
            switch (selfCamp)
            {
                case FightingCamp.Justice:

                    //获取本身的敌人
                    List<IDamageable> enemies =
                        MonoBehaviourSingleton<EnemyManager>.Instance.GetEnemiesInDis(pos, distance, selfCamp);

                    // Activity players are added without a camp check here, so in killing mode
                    // every one of them counts as an enemy of Justice.
                    if (_bossProgress.PlayerData.IsKillingMode)
                    {
                        for (int i = 0; i < MonoBehaviourSingleton<ActivityBossManager>.Instance.Players.Count; i++)
                        {
                            if (MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].IsAlive() &&
                                Vector3.Distance(pos,
                                    MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].GeTransform()
                                        .position) < distance)
                            {
                                enemies.Add(MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i]);
                            }
                        }
                    }

                    return enemies;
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
                    for (int i = 0; i < MonoBehaviourSingleton<ActivityBossManager>.Instance.Players.Count; i++)
                    {
                        // Activity players in the caller's own camp are excluded, as are dead
                        // ones.
                        if (MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].FightingCamp != selfCamp &&
                            MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].IsAlive() &&
                            Vector3.Distance(pos,
                                MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].GeTransform()
                                    .position) < distance)
                        {
                            enemies.Add(MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i]);
                        }
                    }

                    return enemies;
                default:
                    return MonoBehaviourSingleton<EnemyManager>.Instance.GetEnemiesInDis(pos, distance, selfCamp);
            }
        }

        /// <summary>
        /// Same camp rules as GetEnemiesInDis but with no distance limit; only living activity
        /// players are added.
        /// </summary>
        public override List<IDamageable> GetAllEnemies(FightingCamp selfCamp)
        {
            switch (selfCamp)
            {
                case FightingCamp.Justice:

                    List<IDamageable> normalEnemies =
                        MonoBehaviourSingleton<EnemyManager>.Instance.GetAllEnemies(selfCamp);

                    if (_bossProgress.PlayerData.IsKillingMode)
                    {
                        for (int i = 0; i < MonoBehaviourSingleton<ActivityBossManager>.Instance.Players.Count; i++)
                        {
                            if (MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].IsAlive())
                            {
                                normalEnemies.Add(MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i]);
                            }
                        }
                    }

                    return normalEnemies;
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
                    normalEnemies = MonoBehaviourSingleton<PlayerController>.Instance.GetPlayers();
                    for (int i = 0; i < MonoBehaviourSingleton<ActivityBossManager>.Instance.Players.Count; i++)
                    {
                        if (MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].FightingCamp != selfCamp &&
                            MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i].IsAlive())
                        {
                            normalEnemies.Add(MonoBehaviourSingleton<ActivityBossManager>.Instance.Players[i]);
                        }
                    }

                    return normalEnemies;
                default:
                    return MonoBehaviourSingleton<EnemyManager>.Instance.GetAllEnemies(selfCamp);
            }
        }

        /// <summary>
        /// For Killing camps, copies that camp's activity players into a new IDamageable list.
        /// Every other camp asks the enemy manager.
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

                    List<BasePlayer> normalMates =
                        MonoBehaviourSingleton<ActivityBossManager>.Instance.PlayersWithFightCamps[selfCamp];

                    List<IDamageable> mates = new List<IDamageable>(normalMates.Count);

                    for (int i = 0; i < normalMates.Count; i++)
                    {
                        mates.Add(normalMates[i]);
                    }

                    return mates;
                default:
                    return MonoBehaviourSingleton<EnemyManager>.Instance.GetAllMate(selfCamp);
            }
        }
    }
}
