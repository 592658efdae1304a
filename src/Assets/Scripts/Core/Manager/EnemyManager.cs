/*
 * Loads, caches and spawns enemy, boss and PvP defence-monster models for combat. It also keeps
 * the list of live enemies and decides win, loss or the next wave whenever one is removed. Init
 * must run first, since it creates the caches and finds the EnemySpawner. The Preload methods then
 * fill the caches through Resources or asset-bundle coroutines. ResetLevel stores the wave
 * settings and schedules SpawnNewWaveEnemies, and WaitForSpawnEnemy spawns the wave. In normal
 * levels each RemoveEnemy goes through CheckSpawnEnemies, which schedules the next wave once the
 * list is empty. Camp queries read this list for Justice and PlayerController's players for Evils.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Enemy;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Data;
using Assets.Scripts.General;
using Assets.Scripts.AssetBundle;

namespace Assets.Scripts.Core.Manager
{
    /// <summary>
    /// As a MonoBehaviour, its loading coroutines and Invoke-scheduled waves run on this component,
    /// so StopAllCoroutines and CancelInvoke here halt all of them together.
    /// </summary>
    public class EnemyManager : MonoBehaviourSingleton<EnemyManager>
    {
        /// <summary>
        /// Seconds passed to Invoke, both when ResetLevel starts a level and when CheckSpawnEnemies
        /// finds the current wave gone.
        /// </summary>
        [HeaderAttribute("刷怪间隔（上波怪刷完开始计算）")]
        public float SpawnInterval = 3f;

        /// <summary>
        /// Raised once for each enemy removed in LevelNormal mode and never reset in this class;
        /// subtracted from LevelManager.EnemyNum to size the next wave and added to each spawned
        /// enemy's index.
        /// </summary>
        [HideInInspector]
        public int DeathEnmeyCount;

        [SerializeField]
        private int _defaultEnemyId = 1001;//默认怪物ID
        [SerializeField]
        private int _defaultBossId = 8002;//默认boss ID
        /// <summary>
        /// Fallback world-boss model; unlike the other two defaults, its prefab is loaded lazily on
        /// first use in GetWorldBossModel.
        /// </summary>
        private int _defaultWorldBossId = 8901;

        /// <summary>
        /// Shared spawn position for both level bosses and world bosses.
        /// </summary>
        private Vector3 _bossPos = new Vector3(0, 0.1f, 0);//boss出生位置

        /// <summary>
        /// Monster config ids for the current level, set by ResetLevel; with one entry every wave
        /// enemy uses it, with several each enemy picks one at random.
        /// </summary>
        private int[] _spawnEnemyId;

        /// <summary>
        /// Live enemies that were registered through AddEnemy; Justice-camp queries read this list,
        /// and removals from it drive wave, win and loss logic.
        /// </summary>
        private List<IDamageable> _enemies = new List<IDamageable>();
        private EnemySpawner _enemySpawner;
        /// <summary>
        /// These stats are stored by ResetLevel and passed unchanged to every wave enemy's Init.
        /// </summary>
        private CombatAttribute _enemyAttribute;
        private int _enemyLevel;
        private float _enemyLcc;
        private float _enemyCrtDamage;

        /// <summary>
        /// Set by SpawnEnemyPlayer; recycled on a PvP win and recycled and nulled by ClearEnemy.
        /// </summary>
        private EnemyPlayer _enemyPlayer;//仇人
        //默认模型
        private BaseEnemy _defaultEnemyGameObject;
        private BaseEnemy _defaultBossGameObject;//默认boss模型
        private BaseEnemy _defaultWorldBossGameObject;//默认世界boss模型

        /// <summary>
        /// Keyed by MonsterSrc (the model id), not by monster config id, so several monster ids can
        /// share one cached prefab.
        /// </summary>
        private Dictionary<int, BaseEnemy> _enemyModelGameObjects;//敌人模型缓存
        /// <summary>
        /// Also keyed by MonsterSrc; filled by LoadBoss and AddBossCache and read by GetBossModel
        /// and GetWorldBossModel.
        /// </summary>
        private Dictionary<int, BaseEnemy> _bossGameObjects;//priv boss模型缓存

        /// <summary>
        /// Unlike the other caches, this one is keyed by monster config id and holds raw GameObject
        /// prefabs, which later get a DefenceMonster component in GetDefenceMonsterModel.
        /// </summary>
        private Dictionary<int, GameObject> _defenceMonsters;//pvp防守者模型缓存

        /// <summary>
        /// Set only by SpawnWorldBoss and cleared by ClearEnemy.
        /// </summary>
        [HideInInspector]
        public WorldBoss CurrentBoss;

        public EnemyManager()
        {

        }

        /// <summary>
        /// Must run before any preload or spawn call, because the caches and default prefabs are
        /// null until then.
        /// </summary>
        public void Init()
        {
            // Takes the first EnemySpawner found in the scene; every wave, enemy player and
            // defence position depends on it.
            _enemySpawner = GameObject.FindObjectOfType<EnemySpawner>();
            _enemyModelGameObjects = new Dictionary<int, BaseEnemy>(16);
            _bossGameObjects = new Dictionary<int, BaseEnemy>(16);
            _defenceMonsters = new Dictionary<int, GameObject>();

            // Builds the Resources path by concatenation, so id 1001 gives "Enemy/1001".
            _defaultEnemyGameObject = ResourcesManager.Instance.Load<BaseEnemy>("Enemy/" + _defaultEnemyId);
            _defaultBossGameObject = ResourcesManager.Instance.Load<BaseEnemy>("Boss/" + _defaultBossId);
        }

        /// <summary>
        /// 当前存活怪数量
        /// </summary>
        /// <returns></returns>
        public int GetEnemyCount()
        {
            return _enemies.Count;
        }

        /// <summary>
        /// 增加敌人
        /// </summary>
        /// <param name="enemy"></param>
        public void AddEnemy(IDamageable enemy)
        {
            _enemies.Add(enemy);
        }

        /// <summary>
        /// 清除敌人
        /// </summary>
        /// <param name="enemy"></param>
        public void RemoveEnemy(IDamageable enemy)
        {
            // The Contains guard turns a second removal of the same enemy into a no-op, so the
            // mode logic below runs at most once per registered enemy.
            if (_enemies.Contains(enemy))
            {
                _enemies.Remove(enemy);

                switch (GameManager.Instance.CurrentGameMode)
                {
                    case GameMode.LevelNormal:
                        // Normal levels count the death and may schedule the next wave.
                        CheckSpawnEnemies();
                        break;
                    case GameMode.LevelBoss:
                    case GameMode.EquipDungeon:
                    case GameMode.VipDungeon:
                    case GameMode.GoldDungeon:
                    case GameMode.FeatherDungon:
                    case GameMode.ItemDungeon:
                    case GameMode.EndlessTower:
                        // In these modes the first removed enemy ends the level as a win at that
                        // enemy's position, whatever else remains in the list.
                        LevelManager.Instance.PlayerWin(enemy.GeTransform().position);
                        break;
                    case GameMode.PlayerKilling:
                    case GameMode.Arena:
                    case GameMode.CrossServerArena:
                    case GameMode.RobTransport:
                        // PvP modes win only when the last enemy is gone and the local player is
                        // still alive; the enemy player is then recycled.
                        if (_enemies.Count == 0 && PlayerController.Instance.IsAlive())//防止自杀召唤物没有死亡的bug
                        {
                            LevelManager.Instance.PlayerWin(enemy.GeTransform().position);
                            _enemyPlayer.Recycle();
                        }
                        break;
                    case GameMode.WorldBoss:
                    case GameMode.MultiplayerBoss:
                    case GameMode.GuildBoss:
                        // In these boss modes, removing the enemy reports a player failure rather
                        // than a win.
                        LevelManager.Instance.PlayerFailed();
                        break;
                }
            }
        }

        /// <summary>
        /// 清除敌人
        /// </summary>
        public void ClearEnemy()
        {
            // Recycles every entry and then empties the list, so a later RemoveEnemy for any of
            // them finds nothing and triggers no mode logic.
            for (int i = 0; i < _enemies.Count; i++)
            {
                _enemies[i].Recycle();
            }
            _enemies.Clear();

            if (_enemyPlayer != null)
            {
                _enemyPlayer.Recycle();
                _enemyPlayer = null;
            }

            CurrentBoss = null;

            //清除刷怪
            StopAllCoroutines();
            // Cancels a wave scheduled by ResetLevel or CheckSpawnEnemies that has not fired yet.
            CancelInvoke("SpawnNewWaveEnemies");
        }

        public void StopEnemy()
        {
            // Calls StopAction on every entry, including entries that are not BaseEnemy.
            for (int i = 0; i < _enemies.Count; i++)
            {
                _enemies[i].StopAction();
            }
        }

        /// <summary>
        /// 开始怪物行为
        /// </summary>
        public void StartEnemy()
        {
            for (int i = 0; i < _enemies.Count; i++)
            {
                // Only BaseEnemy entries are resumed; other IDamageable entries are skipped
                // without error.
                var baseEnemy = _enemies[i] as BaseEnemy;
                if (baseEnemy != null)
                {
                    baseEnemy.Status.SetInvicible(false);
                    // Clears invincibility first, then calls AttackPlayer with a null argument.
                    baseEnemy.AttackPlayer(null);
                }
            }
        }
        
        /// <summary>
        /// 开始新战斗准备
        /// </summary>
        public void ClearDefenceEnemy()
        {
            //pvp结束清除防守者
            _enemies.Clear();
        }

        /// <summary>
        /// 获取最近的敌人
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="fightingCamp"></param>
        /// <returns></returns>
        public IDamageable GetNearestEnemy(Transform trans, FightingCamp fightingCamp)
        {
            // Stays null when no living enemy qualifies or when the camp matches no case.
            IDamageable target = null;

            switch (fightingCamp)
            {
                case FightingCamp.Neutral:
                case FightingCamp.Justice:
                    // Neutral and Justice scan the list for the living enemy at the least
                    // distance; with distances 5, 2 and 8 the second entry is returned.
                    float nearestDistance = float.PositiveInfinity;
                    for (int i = 0; i < _enemies.Count; i++)
                    {
                        if (_enemies[i].IsAlive())
                        {
                            // A living entry without a transform stops the scan at once and
                            // returns whatever nearest target was found among earlier entries,
                            // possibly null.
                            if (_enemies[i].GeTransform() == null)//垃圾数据
                            {
                                return target;
                            }

                            float distance = Vector3.Distance(trans.position, _enemies[i].GeTransform().position);
                            if (distance < nearestDistance)
                            {
                                target = _enemies[i];
                                nearestDistance = distance;
                            }
                        }
                    }
                    break;
                case FightingCamp.Evils:
                    // The Evils camp targets players, so the lookup is handed to PlayerController.
                    target = PlayerController.Instance.GetNearestPlayer(trans.position);
                    break;
            }

            return target;
        }

        /// <summary>
        /// 获取范围内的敌人
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="distance"></param>
        /// <param name="selfCamp"></param>
        /// <returns></returns>
        public List<IDamageable> GetEnemiesInDis(Vector3 pos, float distance, FightingCamp selfCamp)
        {
            // Camps other than Justice and Evils, such as Neutral, get this empty list back.
            List<IDamageable> enemiesInDis = new List<IDamageable>();

            switch (selfCamp)
            {
                case FightingCamp.Justice:
                    for (int i = 0; i < _enemies.Count; i++)
                    {
                        // The comparison is strict, so an enemy exactly at the given distance is
                        // excluded; unlike GetNearestEnemy, there is no IsAlive check here.
                        if (_enemies[i] != null && _enemies[i].GeTransform() != null && Vector3.Distance(pos, _enemies[i].GeTransform().position) < distance)
                        {
                            enemiesInDis.Add(_enemies[i]);
                        }
                    }
                    break;
                case FightingCamp.Evils:
                    // Replaces the fresh list with whatever PlayerController returns.
                    enemiesInDis = PlayerController.Instance.GetPlayersInDis(pos, distance);
                    break;
            }

            return enemiesInDis;
        }
        
        /// <summary>
        /// 获取所有敌人
        /// </summary>
        /// <param name="selfCamp"></param>
        /// <returns></returns>
        public List<IDamageable> GetAllEnemies(FightingCamp selfCamp)
        {
            List<IDamageable> enemis = new List<IDamageable>();

            switch (selfCamp)
            {
                case FightingCamp.Justice:
                    for (int i = 0; i < _enemies.Count; i++)
                    {
                        // Copies the entries into a new list, so callers can change the result
                        // without touching _enemies.
                        enemis.Add(_enemies[i]);
                    }
                    break;
                case FightingCamp.Evils:
                    // Evils get PlayerController's list as returned, with no copy made here.
                    enemis = PlayerController.Instance.GetPlayers();
                    break;
            }

            return enemis;
        }

        /// <summary>
        /// 获取所有同阵营
        /// </summary>
        /// <param name="selfCamp"></param>
        /// <returns></returns>
        public List<IDamageable> GetAllMate(FightingCamp selfCamp)
        {
            List<IDamageable> mates = new List<IDamageable>();

            switch (selfCamp)
            {
                case FightingCamp.Justice:
                    // This mirrors GetAllEnemies: Justice mates are the players, and Evils mates
                    // are this manager's enemies.
                    mates = PlayerController.Instance.GetPlayers();
                    break;
                case FightingCamp.Evils:
                    for (int i = 0; i < _enemies.Count; i++)
                    {
                        mates.Add(_enemies[i]);
                    }
                    break;
            }

            return mates;
        }
        
        #region 刷BOSS

        /// <summary>
        /// 预加载boss模型
        /// </summary>
        /// <param name="monsterId"></param>
        /// <param name="onLoadBack"></param>
        public void PreloadBoss(int monsterId, System.Action<int> onLoadBack = null)
        {
            MonsterConfig mc = MonsterConfig.Get(monsterId);
            // The cache is keyed by the config's MonsterSrc; a cached, non-null model fires the
            // callback at once with the monster id.
            if (_bossGameObjects.ContainsKey(mc.MonsterSrc) && _bossGameObjects[mc.MonsterSrc] != null)
            {
                if (onLoadBack != null)
                {
                    onLoadBack(monsterId);
                }
            }
            else
            {
                // Otherwise the callback fires when LoadBoss finishes, including when loading
                // fails.
                StartCoroutine(LoadBoss(mc, onLoadBack));
            }
        }

        /// <summary>
        /// 加载boss模型
        /// </summary>
        /// <param name="mc"></param>
        /// <param name="onLoadBack"></param>
        /// <returns></returns>
        private IEnumerator LoadBoss(MonsterConfig mc, System.Action<int> onLoadBack)
        {
            int modelId = mc.MonsterSrc;

            BaseEnemy go = null;
            // A synchronous Resources load is tried first; the asset bundle is used only when it
            // returns null.
            go = ResourcesManager.Instance.Load<BaseEnemy>("Boss/" + modelId);
            if (go == null)
            {
                AssetBundleLoadAssetOperation asset = ResourcesManager.Instance.LoadBossAsync(modelId);
                if (asset == null)
                {
                    // If no bundle operation exists, the callback still fires so that waiting
                    // callers continue, but nothing is cached.
                    if (onLoadBack != null)
                    {
                        onLoadBack(mc.Id);
                    }
                    yield break;
                }
                // Waits until the bundle operation completes.
                yield return StartCoroutine(asset);
                if (asset.IsDone())
                {
                    GameObject model = asset.GetAsset<GameObject>();
                    go = model != null ? model.GetComponent<BaseEnemy>() : null;
                    if (go != null)
                    {
                        // AddBossCache inserts or replaces, so this path does not fail on a key
                        // already present.
                        AddBossCache(modelId, go);
                        go.SetModelId(modelId);
                    }
                    else
                    {
                        Debug.LogError("server not contains boss: " + modelId);
                    }
                    // Waits one frame, then unloads the bundle at its lowercase path, such as
                    // "boss/" plus the id plus ".data".
                    yield return null;
                    AssetBundleManager.UnloadAssetBundle("boss/" + modelId + ".data");
                }
            }
            else
            {
                // A Resources hit caches the prefab directly, with no bundle to unload.
                _bossGameObjects.Add(modelId, go);
                go.SetModelId(modelId);
            }

            // The callback receives the monster config id, not the model id used as the cache key.
            if (onLoadBack != null)
            {
                onLoadBack(mc.Id);
            }
        }
        
        /// <summary>
        /// Inserts or replaces, so the latest prefab for a model id always wins.
        /// </summary>
        public void AddBossCache(int modelId, BaseEnemy bossGameObject)
        {
            if (_bossGameObjects.ContainsKey(modelId))
            {
                _bossGameObjects[modelId] = bossGameObject;
            }
            else
            {
                _bossGameObjects.Add(modelId, bossGameObject);
            }
        }

        public void RemoveBossCache(int monsterId)
        {
            // Looks up by the given key against a cache that is keyed by MonsterSrc, destroys the
            // stored object, then drops the entry.
            if (_bossGameObjects.ContainsKey(monsterId))
            {
                Destroy(_bossGameObjects[monsterId]);
                _bossGameObjects.Remove(monsterId);
            }
        }

        /// <summary>
        /// 清除boss模型缓存
        /// </summary>
        public void ClearBossCache()
        {
            // Copies the keys into an array, destroys each cached object in reverse key order,
            // then empties the dictionary.
            int[] keys = new int[_bossGameObjects.Count];
            _bossGameObjects.Keys.CopyTo(keys, 0);
            for (int i = keys.Length - 1; i > -1 ; i--)
            {
                Destroy(_bossGameObjects[keys[i]]);
            }
            _bossGameObjects.Clear();
        }

        /// <summary>
        /// 用ID创建boss模型
        /// </summary>
        /// <param name="modelId"></param>
        /// <returns></returns>
        public BaseEnemy GetBossGameObject(int modelId)
        {
            // Only reads the cache; it returns null without starting a load.
            if (_bossGameObjects.ContainsKey(modelId))
            {
                return _bossGameObjects[modelId];
            }

            return null;
        }

        /// <summary>
        /// 刷关卡boss
        /// </summary>
        /// <param name="monsterId">boss id</param>
        /// <param name="ca">基础属性</param>
        /// <param name="enemyLevel">boss等级</param>
        /// <param name="bossSkill">boss技能</param>
        public void SpawnBoss(int monsterId, CombatAttribute ca, int enemyLevel,
            int bossSkill, float lcc, float criticalDamage)
        {
            MonsterConfig mc = MonsterConfig.Get(monsterId);
            // Gets a pooled, cached or default boss at _bossPos, using the config's MonsterSrc as
            // the model id.
            LevelBoss boss = GetBossModel(mc.MonsterSrc, _bossPos);

            int realEnemyLevel = enemyLevel;
            if (GameManager.Instance.IsInGameMode(GameMode.LevelBoss))
            {
                // In LevelBoss mode, ReincarnationLevel times 10000 is added to the level; level
                // 35 with reincarnation 2 gives 20035.
                realEnemyLevel = enemyLevel + (int) DataManager.Instance.PlayerData.ReincarnationLevel*10000;
            }

            boss.Init(ca, realEnemyLevel, bossSkill, lcc, criticalDamage, 0);
            // Names the boss, scales it by the config's ModelScale and calls OnBorn.
            SpawnEnemy(boss, GameConst.Vector3One * mc.ModelScale, mc);
            // Halts every coroutine on this component, including a pending WaitForSpawnEnemy, so a
            // normal wave does not spawn alongside the boss.
            StopAllCoroutines();
        }

        public LevelBoss GetBossModel(int modelId, Vector3 pos)
        {
            // Lookup order: a pooled instance, then a new instance of the cached prefab, then a
            // pooled default, then a new default instance.
            LevelBoss boss = GamePool.Instance.GetBossModel(modelId) as LevelBoss;
            // The `as` cast yields null when the pool returns nothing or returns a model that is
            // not a LevelBoss, and that case falls through to instantiation.
            if (boss == null)
            {
                if (_bossGameObjects.ContainsKey(modelId))
                {
                    boss = LoadModel(_bossGameObjects[modelId], pos).GetComponent<LevelBoss>();
                    // SetUp records the model id on the new instance, and the default path records
                    // the default id.
                    boss.SetUp(modelId);
                }
                else
                {
                    boss = GamePool.Instance.GetBossModel(_defaultBossId) as LevelBoss;
                    if (boss == null)
                    {
                        boss = LoadModel(_defaultBossGameObject, pos).GetComponent<LevelBoss>();
                        boss.SetUp(_defaultBossId);
                    }
                }
            }
            else
            {
                // Pooled instances are only moved to the position; new ones are placed by
                // Instantiate.
                boss.CacheTransform.position = pos;
            }

            return boss;
        }

        public void SpawnWorldBoss(int bossServerId)
        {
            // With no active boss for this server id, nothing is spawned, but coroutines are still
            // stopped below.
            if (ActivityBossManager.Instance.HasActiveBoss(bossServerId))
            {
                int bossId = ActivityBossManager.Instance.GetBossData(bossServerId).GetBossId();
                MonsterConfig mc = MonsterConfig.Get(bossId);

                CurrentBoss = GetWorldBossModel(mc.MonsterSrc, _bossPos);
                // The boss is initialised with the server id rather than with combat stats.
                CurrentBoss.Init(bossServerId);
                SpawnEnemy(CurrentBoss, GameConst.Vector3One * mc.ModelScale, mc);
            }

            StopAllCoroutines();
        }

        public WorldBoss GetWorldBossModel(int modelId, Vector3 pos)
        {
            WorldBoss boss = GamePool.Instance.GetBossModel(modelId) as WorldBoss;
            if (boss == null)
            {
                if (_bossGameObjects.ContainsKey(modelId))
                {
                    boss = LoadModel(_bossGameObjects[modelId], pos).GetComponent<WorldBoss>();
                    boss.SetUp(modelId);
                }
                else
                {
                    boss = GamePool.Instance.GetBossModel(_defaultWorldBossId) as WorldBoss;
                    if (boss == null)
                    {
                        // The default world-boss prefab is loaded on first need and kept for later
                        // calls.
                        if (_defaultWorldBossGameObject == null)
                        {
                            _defaultWorldBossGameObject = ResourcesManager.Instance.Load<BaseEnemy>("Boss/" + _defaultWorldBossId);
                        }

                        boss = LoadModel(_defaultWorldBossGameObject, pos).GetComponent<WorldBoss>();
                        boss.SetUp(_defaultWorldBossId);
                    }
                }
            }
            else
            {
                boss.CacheTransform.position = pos;
            }

            return boss;
        }

        #endregion

        #region 初始化关卡
        /// <summary>
        /// 刷新新关卡
        /// </summary>
        /// <param name="monsterId"></param>
        /// <param name="ca"></param>
        /// <param name="enemyLevel"></param>
        public void ResetLevel(int[] monsterId, CombatAttribute ca, int enemyLevel,
            float lcc, float crticalDamge)
        {
            // The level settings are stored first, and ClearEnemy then recycles old enemies and
            // cancels waves and coroutines.
            _spawnEnemyId = monsterId;
            _enemyAttribute = ca;
            _enemyLevel = enemyLevel;
            _enemyLcc = lcc;
            _enemyCrtDamage = crticalDamge;

            ClearEnemy();

            // This must come after ClearEnemy, because its CancelInvoke would otherwise cancel
            // this new wave.
            Invoke("SpawnNewWaveEnemies", SpawnInterval);
        }

        /// <summary>
        /// 清除敌人模型缓存
        /// </summary>
        private void ClearEnemyCache()
        {
            // Destroys every cached enemy prefab in reverse key order, clears the pool's enemy
            // models and then empties the cache.
            int[] keys = new int[_enemyModelGameObjects.Count];
            _enemyModelGameObjects.Keys.CopyTo(keys, 0);
            for (int i = keys.Length - 1; i > -1; i--)
            {
                Destroy(_enemyModelGameObjects[keys[i]]);
            }
            GamePool.Instance.ClearEnemeyModel();
            _enemyModelGameObjects.Clear();
        }

        /// <summary>
        /// 用ID创建怪模型GameObject
        /// </summary>
        /// <param name="modelId"></param>
        /// <returns></returns>
        public BaseEnemy GetEnemyGameObject(int modelId)
        {
            // Only reads the cache; it returns null without loading.
            if (_enemyModelGameObjects.ContainsKey(modelId))
            {
                return _enemyModelGameObjects[modelId];
            }

            return null;
        }

        /// <summary>
        /// 预加载
        /// </summary>
        /// <param name="monsterId"></param>
        public void PreloadEnemy(int[] monsterId)
        {
            for (int i = 0; i < monsterId.Length; i++)
            {
                MonsterConfig mc = MonsterConfig.Get(monsterId[i]);
                // The cache is checked when each load starts, by MonsterSrc; models still loading
                // are not counted as cached.
                if (!_enemyModelGameObjects.ContainsKey(mc.MonsterSrc))
                {
                    StartCoroutine(LoadEnemy(mc));
                }
            }
        }

        /// <summary>
        /// 预加载怪模型
        /// </summary>
        /// <param name="monterId"></param>
        /// <param name="onLoadBack">参数1：MonsterSrc</param>
        public void PreloadEnemy(int monterId, System.Action<int> onLoadBack)
        {
            MonsterConfig mc = MonsterConfig.Get(monterId);
            // A cached model fires the callback synchronously with the monster id; this overload
            // calls onLoadBack without a null check.
            if (_enemyModelGameObjects.ContainsKey(mc.MonsterSrc))
            {
                onLoadBack(monterId);
            }
            else
            {
                StartCoroutine(LoadEnemy(mc, onLoadBack));
            }
        }

        /// <summary>
        /// 加载怪物
        /// </summary>
        /// <param name="mc"></param>
        /// <param name="onLoadBack">完成回调，参数 Monster.Id</param>
        /// <returns></returns>
        private IEnumerator LoadEnemy(MonsterConfig mc, System.Action<int> onLoadBack = null)
        {
            int modelId = mc.MonsterSrc;

            BaseEnemy go = null;
            // Follows the same steps as LoadBoss, but for the "Enemy/" path and the enemy cache.
            go = ResourcesManager.Instance.Load<BaseEnemy>("Enemy/" + modelId);
            if (go == null)
            {
                AssetBundleLoadAssetOperation asset = ResourcesManager.Instance.LoadEnemyAsync(modelId);
                if (asset == null)
                {
                    // If no bundle operation exists, the callback still fires but nothing is
                    // cached.
                    if (onLoadBack != null)
                    {
                        onLoadBack(mc.Id);
                    }
                    yield break;
                }
                yield return StartCoroutine(asset);
                if (asset.IsDone())
                {
                    GameObject model = asset.GetAsset<GameObject>();
                    go = model != null ? model.GetComponent<BaseEnemy>() : null;
                    if (go != null)
                    {
                        // Unlike the boss path, this uses Add rather than an insert-or-replace
                        // helper.
                        _enemyModelGameObjects.Add(modelId, go);
                        go.SetModelId(modelId);
                    }
                    else
                    {
                        Debug.LogError("server not contains enemy: " + modelId);
                    }
                    yield return null;
                    // Waits one frame, then unloads the lowercase "enemy/" bundle for this model.
                    AssetBundleManager.UnloadAssetBundle("enemy/" + modelId + ".data");
                }
            }
            else
            {
                _enemyModelGameObjects.Add(modelId, go);
                go.SetModelId(modelId);
            }
            
            if (onLoadBack != null)
            {
                onLoadBack(mc.Id);
            }
        }

        private IEnumerator LoadDefenceMonster(int enemyId, BasePlayerData owner, DefenceMonsterType monsterType = DefenceMonsterType.Normal, System.Action<int, BasePlayerData> onLoadBack = null)
        {
            MonsterConfig mc = MonsterConfig.Get(enemyId);

            // The folder depends on the type: Normal loads from "Enemy/", and any other type loads
            // from "Boss/".
            string enemyPath = monsterType == DefenceMonsterType.Normal ? "Enemy/" : "Boss/";
            
            GameObject go = ResourcesManager.Instance.Load<GameObject>(enemyPath + mc.MonsterSrc);
            if (go == null)
            {
                // Uses the matching bundle loader for the same type.
                AssetBundleLoadAssetOperation asset = monsterType == DefenceMonsterType.Normal ? ResourcesManager.Instance.LoadEnemyAsync(mc.MonsterSrc) : ResourcesManager.Instance.LoadBossAsync(mc.MonsterSrc);
                if (asset == null)
                {
                    // Here a missing bundle operation ends the load without calling the callback.
                    yield break;
                }
                yield return StartCoroutine(asset);
                if (asset.IsDone())
                {
                    go = asset.GetAsset<GameObject>();
                    if (go != null)
                    {
                        _defenceMonsters.Add(enemyId, go);
                        // Scales the stored prefab itself, so every instance later made from it
                        // inherits ModelScale.
                        go.transform.localScale = GameConst.Vector3One * mc.ModelScale;
                    }
                    else
                    {
                        Debug.LogError("server not contains enemy: " + enemyId);
                    }
                    yield return null;
                    // ToLower turns the folder into the bundle prefix, so "Boss/" becomes "boss/".
                    AssetBundleManager.UnloadAssetBundle(enemyPath.ToLower() + mc.MonsterSrc + ".data");
                }
            }
            else
            {
                // Cached under the monster config id, matching the key SpawnDefenceEnemy checks.
                _defenceMonsters.Add(enemyId, go);
                go.transform.localScale = GameConst.Vector3One * mc.ModelScale;
            }

            if (onLoadBack != null)
            {
                // Fires only after a successful cache entry or a Resources hit, passing the owner
                // through unchanged.
                onLoadBack(enemyId, owner);
            }
        }

        /// <summary>
        /// 每关 刷第一波敌人
        /// </summary>
        private void CheckSpawnEnemies()
        {
            //防止一些清除怪物时来到这里刷新怪物的情况
            DeathEnmeyCount++;

            // The next wave is scheduled only when the last enemy of the current wave is gone;
            // LevelManager clears its wave state first.
            if (_enemies.Count == 0)
            {
                LevelManager.Instance.ClearUpWaveEnemies();
                Invoke("SpawnNewWaveEnemies", SpawnInterval);
            }
        }

        /// <summary>
        /// 刷一波新怪
        /// </summary>
        public void SpawnNewWaveEnemies()
        {
            // A delayed Invoke can fire after the mode has changed, so waves spawn only in
            // LevelNormal.
            if (!GameManager.Instance.IsInGameMode(GameMode.LevelNormal))
            {
                return;
            }
            
            //先加载模型，再刷怪
            StartCoroutine("WaitForSpawnEnemy");
        }
        
        /// <summary>
        /// 等待服务器数据返回再刷怪
        /// </summary>
        /// <returns></returns>
        private IEnumerator WaitForSpawnEnemy()
        {
            // Always waits at least one frame before checking level data.
            yield return null;

            // The loop runs only while both flags are false; once either is true, spawning
            // proceeds.
            while (!LevelManager.Instance.IsLevelDataReady && !LevelManager.Instance.IsRequestData)
            {
                yield return null;
            }

            //生成波数
            int count = Mathf.Max(1, LevelManager.Instance.EnemyNum - DeathEnmeyCount);

            // With EnemyNum 10 and 7 deaths, 3 enemies spawn, and with 12 deaths Max still spawns
            // 1; the spawner must return at least that many positions.
            Vector3[] enemyPos = _enemySpawner.GetSpawnEnemyPos(count);

            // With a single id, the config and scale are fetched once outside the loop.
            if (_spawnEnemyId.Length == 1)
            {
                MonsterConfig mc = MonsterConfig.Get(_spawnEnemyId[0]);
                Vector3 enemyScale = GameConst.Vector3One * mc.ModelScale;
                for (int i = 0; i < count; i++)
                {
                    BaseEnemy baseEnemy = GetEnemyModel(mc.MonsterSrc, enemyPos[i]);
                    // The index continues from the death count, so after 7 deaths the third enemy
                    // gets index 9.
                    baseEnemy.Init(_enemyAttribute, _enemyLevel, i + DeathEnmeyCount, _enemyLcc, _enemyCrtDamage);
                    SpawnEnemy(baseEnemy, enemyScale, mc);
                    // Each enemy is handed to the spawner after OnBorn has run.
                    _enemySpawner.SpawnEnemy(baseEnemy);
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    // The integer Random.Range excludes its upper bound, so every index of
                    // _spawnEnemyId can be picked.
                    int enemyId = _spawnEnemyId[Random.Range(0, _spawnEnemyId.Length)];
                    MonsterConfig mc = MonsterConfig.Get(enemyId);
                    BaseEnemy baseEnemy = GetEnemyModel(mc.MonsterSrc, enemyPos[i]);
                    baseEnemy.Init(_enemyAttribute, _enemyLevel, i + DeathEnmeyCount, _enemyLcc, _enemyCrtDamage);
                    SpawnEnemy(baseEnemy, GameConst.Vector3One * mc.ModelScale, mc);
                    _enemySpawner.SpawnEnemy(baseEnemy);
                }
            }
            // A string-started coroutine can only be stopped by name, which is why
            // SpawnNewWaveEnemies starts it with a string.
            StopCoroutine("WaitForSpawnEnemy");
        }

        #endregion

        /// <summary>
        /// 获取怪物模型
        /// </summary>
        /// <param name="modelId"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public BaseEnemy GetEnemyModel(int modelId, Vector3 pos)
        {
            // Uses the same fallback order as GetBossModel: pool, then cached prefab, then pooled
            // default, then a new default instance.
            BaseEnemy enemy = GamePool.Instance.GetEnemyModel(modelId);
            if (enemy == null)
            {
                if (_enemyModelGameObjects.ContainsKey(modelId))
                {
                    enemy = LoadModel(_enemyModelGameObjects[modelId], pos).GetComponent<BaseEnemy>();
                    enemy.SetUp(modelId);
                }
                else
                {
                    enemy = GamePool.Instance.GetEnemyModel(_defaultEnemyId);
                    if (enemy == null)
                    {
                        enemy = LoadModel(_defaultEnemyGameObject, pos).GetComponent<BaseEnemy>();
                        enemy.SetUp(_defaultEnemyId);
                    }
                }
            }
            else
            {
                // Pooled enemies are only repositioned here; new ones get their position from
                // Instantiate.
                enemy.CacheTransform.position = pos;
            }
            return enemy;
        }

        /// <summary>
        /// 加载怪物模型
        /// </summary>
        /// <param name="enemyGameObject"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private BaseEnemy LoadModel(BaseEnemy enemyGameObject, Vector3 pos)
        {
            // Clones the prefab at the position with no rotation and activates the clone's cached
            // GameObject.
            BaseEnemy baseEnemy = GameObject.Instantiate(enemyGameObject, pos, Quaternion.identity);
            baseEnemy.CacheGameObject.SetActive(true);
            return baseEnemy;
        }

        /// <summary>
        /// 生成怪物
        /// </summary>
        /// <param name="enemy"></param>
        /// <param name="scale"></param>
        /// <param name="mc"></param>
        private void SpawnEnemy(BaseEnemy enemy, Vector3 scale, MonsterConfig mc)
        {
            // Sets the display name and title from config, applies the scale, then calls OnBorn
            // last.
            enemy.Status.SetName(mc.MonsterName, mc.MonsterTitle);
            enemy.CacheTransform.localScale = scale;
            enemy.OnBorn();
        }

        public DefenceMonster GetDefenceMonsterModel(int modelId)
        {
            // Returns null when neither the pool nor the defence cache has this model id.
            DefenceMonster dm = GamePool.Instance.GetDefenceMonsterModel(modelId);
            if (dm == null && _defenceMonsters.ContainsKey(modelId))
            {
                // Clones the raw prefab, swaps any BaseEnemy component for a DefenceMonster, and
                // records the model id on it.
                GameObject go = Instantiate(_defenceMonsters[modelId]) as GameObject;
                BaseEnemy be = go.GetComponent<BaseEnemy>();
                if (be)
                {
                    // Destroy on a component takes effect at the end of the frame, so the
                    // BaseEnemy is still attached until then.
                    Destroy(be);
                }
                dm = go.AddComponent<DefenceMonster>() as DefenceMonster;
                dm.SetUp(modelId);
            }
            return dm;
        }

        /// <summary>
        /// pvp创建防守怪
        /// </summary>
        /// <param name="monterId"></param>
        /// <param name="owner"></param>
        /// <param name="onLoadBack"></param>
        public void SpawnDefenceEnemy(int monterId, BasePlayerData owner, System.Action<int, BasePlayerData> onLoadBack)
        {
            // Ids above 100 load from the boss folder and bundle; ids of 100 or less load as
            // normal enemies.
            DefenceMonsterType monsterType = monterId > 100 ? DefenceMonsterType.Boss : DefenceMonsterType.Normal;
            
            if (_defenceMonsters.ContainsKey(monterId))
            {
                // A cached model fires the callback synchronously; otherwise it fires after the
                // coroutine loads the model.
                onLoadBack(monterId, owner);
            }
            else
            {
                //异步加载新资源
                StartCoroutine(LoadDefenceMonster(monterId, owner, monsterType, onLoadBack));
            }
        }

        /// <summary>
        /// 创建仇人
        /// </summary>
        public void SpawnEnemyPlayer()
        {
            // Replaces any previous enemy player reference without recycling it first.
            _enemyPlayer = _enemySpawner.SpawnPlayer();
        }

        /// <summary>
        /// pvp防守者前置位
        /// </summary>
        /// <returns></returns>
        public Vector3 RandomDefendSpawnPos()
        {
            // Asks the spawner for one enemy spawn position and returns it.
            Vector3[] spawnPos = _enemySpawner.GetSpawnEnemyPos(1);
            return spawnPos[0];
        }
    }
}
