/*
 * Keeps inactive game objects in per-kind queues so they can be reused instead of created again.
 * Each kind has its own Add and Get methods, keyed by a model id or an Occupation, and most kinds
 * also have Clear and Destroy methods. Player models, weapons, shields, wings, enemies, bosses,
 * defence monsters, pets, titles, trumps, occupation players, enemy players, treasure boxes and
 * transport cars each get a pool. Add parks an object through RePosObject: it is moved to
 * GameConst.ValleyBeyond, put on the Invisible layer, deactivated and parented under one shared
 * PoolRoot. Get dequeues the oldest parked object, sets the layer for its kind and reactivates it,
 * or returns null when nothing is parked. Init must run before any other call, because it creates
 * the root, resolves the layers and builds every dictionary.
 */
using Assets.Scripts.Core.Pet;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Core.Enemy;

namespace Assets.Scripts.Core.Pools
{
    /// <summary>
    /// 游戏对象缓存池
    /// </summary>
    public class GamePool : MonoBehaviourSingleton<GamePool>
    {
        #region Private Field

        /// <summary>
        /// Parked PlayerModel instances keyed by model id. Once a key is added it stays in the
        /// dictionary, even after DestroyPlayerModel empties its queue.
        /// </summary>
        private Dictionary<int, Queue<PlayerModel>> _playerModelPools;
        /// <summary>
        /// Weapon Transforms keyed by model id. They are handed back on the default layer 0.
        /// </summary>
        private Dictionary<int, Queue<Transform>> _weaponModelPools;   //武器
        /// <summary>
        /// Shield Transforms keyed by model id. They are handed back on layer 0.
        /// </summary>
        private Dictionary<int, Queue<Transform>> _sheildModelPools;   //盾牌
        /// <summary>
        /// Wing Transforms keyed by model id. They are handed back on layer 0.
        /// </summary>
        private Dictionary<int, Queue<Transform>> _wingModelPools;     //翅膀
        /// <summary>
        /// BaseEnemy instances keyed by model id. Enemies share the Enemy layer with bosses and
        /// defence monsters when handed out.
        /// </summary>
        private Dictionary<int, Queue<BaseEnemy>> _enemyModelPools;
        /// <summary>
        /// BaseBoss instances keyed by model id. They are handed out on the Enemy layer.
        /// </summary>
        private Dictionary<int, Queue<BaseBoss>> _bossModelPools;
        /// <summary>
        /// DefenceMonster instances keyed by model id. They are handed out on the Enemy layer.
        /// </summary>
        private Dictionary<int, Queue<DefenceMonster>> _defenceMonsterModelPools;
        /// <summary>
        /// BasePet instances keyed by model id. They are handed out on the Pet layer.
        /// </summary>
        private Dictionary<int, Queue<BasePet>> _petModelPools;
        /// <summary>
        /// Title Transforms keyed by model id. They are handed back on layer 0.
        /// </summary>
        private Dictionary<int, Queue<Transform>> _titleModelPools;   //称号
        /// <summary>
        /// Trump Transforms keyed by model id. They are handed back on layer 0.
        /// </summary>
        private Dictionary<int, Queue<Transform>> _trumpModelPools;    //法术
        /// <summary>
        /// BasePlayer instances keyed by Occupation instead of by a model id.
        /// </summary>
        private Dictionary<Occupation, Queue<BasePlayer>> _playerPools;
        /// <summary>
        /// A single queue with no key, so every parked EnemyPlayer is treated as interchangeable.
        /// </summary>
        private Queue<EnemyPlayer> _enemyPlayerPools;
        /// <summary>
        /// Layer indices are resolved once in InitLayer, so the Get methods read these fields
        /// instead of looking up layer names on each call.
        /// </summary>
        private int _defaultLayer;
        /// <summary>
        /// RePosObject gives this layer to every object it parks.
        /// </summary>
        private int _invisibleLayer;
        private int _enemyLayer;//敌人
        private int _playerLayer;//玩家
        private int _petLayer;//宠物
        private int _transportLayer;//运镖玩家
        private int _treasureBoxLayer;//宝箱
        /// <summary>
        /// The parent of every parked object, so that all pooled objects sit under one scene
        /// object. Init creates it.
        /// </summary>
        private Transform _poolRoot;
        /// <summary>
        /// TransportCar instances keyed by model id. They are handed out on the Transport layer.
        /// </summary>
        private Dictionary<int, Queue<TransportCar>> _transportCarModelPools;
        /// <summary>
        /// TreasureBox instances keyed by model id. They are handed out on the TreasureBox layer.
        /// </summary>
        private Dictionary<int, Queue<TreasureBox>> _treasureBoxModelPools;

        #endregion Private Field
        #region Public Constructors

        /// <summary>
        /// Does nothing. All setup happens in Init, which must be called before any Add or Get, or
        /// the dictionaries are still null.
        /// </summary>
        public GamePool()
        {

        }

        #endregion Public Constructors
        #region Public Methods

        /// <summary>
        /// Prepares every pool. On a repeated call, existing dictionaries are emptied with Clear
        /// instead of being reallocated, and a further PoolRoot GameObject is created.
        /// </summary>
        public void Init()
        {
            // The root is created first so that RePosObject has a parent for anything added
            // afterwards.
            _poolRoot = new GameObject("PoolRoot").transform;
            // Layers are resolved before any object can be parked or handed out.
            InitLayer();
            if (_playerModelPools == null)
            {
                // Capacities are only starting sizes. Each dictionary grows as new model ids are
                // added.
                _playerModelPools = new Dictionary<int, Queue<PlayerModel>>(32);
            }
            else
            {
                _playerModelPools.Clear();
            }
            if (_weaponModelPools == null)
            {
                _weaponModelPools = new Dictionary<int, Queue<Transform>>(64);
            }
            else
            {
                _weaponModelPools.Clear();
            }
            if (_sheildModelPools == null)
            {
                _sheildModelPools = new Dictionary<int, Queue<Transform>>(8);
            }
            else
            {
                _sheildModelPools.Clear();
            }
            if (_wingModelPools == null)
            {
                _wingModelPools = new Dictionary<int, Queue<Transform>>(32);
            }
            else
            {
                _wingModelPools.Clear();
            }
            if (_enemyModelPools == null)
            {
                _enemyModelPools = new Dictionary<int, Queue<BaseEnemy>>(16);
            }
            else
            {
                _enemyModelPools.Clear();
            }
            if (_bossModelPools == null)
            {
                _bossModelPools = new Dictionary<int, Queue<BaseBoss>>(32);
            }
            else
            {
                _bossModelPools.Clear();
            }
            if (_defenceMonsterModelPools == null)
            {
                _defenceMonsterModelPools = new Dictionary<int, Queue<DefenceMonster>>();
            }
            else
            {
                _defenceMonsterModelPools.Clear();
            }
            if (_petModelPools == null)
            {
                // The starting capacity is the number of PetConfig entries, so Init reads that
                // config.
                _petModelPools = new Dictionary<int, Queue<BasePet>>(PetConfig.GetDictionary().Count);
            }
            else
            {
                _petModelPools.Clear();
            }
            if (_titleModelPools == null)
            {
                // The starting capacity is the number of TitleConfig entries.
                _titleModelPools = new Dictionary<int, Queue<Transform>>(TitleConfig.GetDictionary().Count);
            }
            else
            {
                _titleModelPools.Clear();
            }
            if (_trumpModelPools == null)
            {
                // The starting capacity is the number of TrumpConfig entries.
                _trumpModelPools = new Dictionary<int, Queue<Transform>>(TrumpConfig.GetDictionary().Count);
            }
            else
            {
                _trumpModelPools.Clear();
            }
            if (_playerPools == null)
            {
                // Keyed by Occupation rather than by a model id.
                _playerPools = new Dictionary<Occupation, Queue<BasePlayer>>(4);
            }
            else
            {
                _playerPools.Clear();
            }
            if (_enemyPlayerPools == null)
            {
                // One unkeyed queue, since enemy players are not told apart by id.
                _enemyPlayerPools = new Queue<EnemyPlayer>(2);
            }
            else
            {
                _enemyPlayerPools.Clear();
            }
            if (_transportCarModelPools == null)
            {
                _transportCarModelPools = new Dictionary<int, Queue<TransportCar>>(2);
            }
            else
            {
                _transportCarModelPools.Clear();
            }
            if (_treasureBoxModelPools == null)
            {
                _treasureBoxModelPools = new Dictionary<int, Queue<TreasureBox>>(1);
            }
            else
            {
                _treasureBoxModelPools.Clear();
            }
        }

        #endregion Public Methods
        #region Private Methods

        /// <summary>
        /// Resolves layer names to indices. LayerMask.NameToLayer returns -1 for a name that is not
        /// defined in the project's layer settings.
        /// </summary>
        private void InitLayer()
        {
            // Fixed at 0, which is Unity's built-in Default layer, instead of being looked up by
            // name.
            _defaultLayer = 0;
            _invisibleLayer = LayerMask.NameToLayer("Invisible");
            _enemyLayer = LayerMask.NameToLayer("Enemy");
            _playerLayer = LayerMask.NameToLayer("Player");
            _petLayer = LayerMask.NameToLayer("Pet");
            _transportLayer = LayerMask.NameToLayer("Transport");
            _treasureBoxLayer = LayerMask.NameToLayer("TreasureBox");
        }

        /// <summary>
        /// Parks an object so it is hidden and inert until a Get hands it out again. Every Add
        /// method calls this after enqueueing.
        /// </summary>
        private void RePosObject(GameObject model, Transform modelTransform)
        {
            modelTransform.position = GameConst.ValleyBeyond;
            // The Invisible layer is set before deactivation, so the object is hidden even if
            // something reactivates it without going through a Get.
            model.layer = _invisibleLayer;
            model.SetActive(false);
            // SetParent keeps the world position by default, so the object stays at ValleyBeyond
            // under the root.
            modelTransform.SetParent(_poolRoot);
            // The scale is reset after reparenting. SetParent with world position kept rewrites
            // localScale to preserve the old world scale, so resetting here makes every parked
            // object return with a local scale of one.
            modelTransform.localScale = Vector3.one;
        }

        #endregion Private Methods
        #region PlayerModel
        /// <summary>
        /// Parks a PlayerModel under modelId and creates a queue of capacity 2 on first use. The
        /// queue accepts the same instance twice, so callers must add each instance only once. For
        /// example, adding model A twice under id 5 lets two GetPlayerModel(5) calls both return A.
        /// </summary>
        public void AddPlayerModel(int modelId, PlayerModel model)
        {
            if (!_playerModelPools.ContainsKey(modelId))
            {
                _playerModelPools.Add(modelId, new Queue<PlayerModel>(2));
            }
            _playerModelPools[modelId].Enqueue(model);
            RePosObject(model.CacheGameObject, model.CacheTransform);
        }

        /// <summary>
        /// Returns the oldest parked model for modelId. It returns null if the id was never used or
        /// its queue is empty, and callers then create a model themselves.
        /// </summary>
        public PlayerModel GetPlayerModel(int modelId)
        {
            if (_playerModelPools.ContainsKey(modelId) && _playerModelPools[modelId].Count > 0)
            {
                PlayerModel model = _playerModelPools[modelId].Dequeue();
                // The layer is set before activation and OnStage runs last, so OnStage sees an
                // active object on the Player layer.
                model.CacheGameObject.layer = _playerLayer;
                model.CacheGameObject.SetActive(true);
                model.OnStage();
                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Destroys every parked PlayerModel. Dequeue changes only the inner queues, not the
        /// dictionary, so enumerating the dictionary here does not throw. The keys remain, mapped
        /// to empty queues, and Add reuses them.
        /// </summary>
        public void ClearPlayerModel()
        {
            foreach (KeyValuePair<int, Queue<PlayerModel>> keyvale in _playerModelPools)
            {
                DestroyPlayerModel(keyvale.Key);
            }
        }
        /// <summary>
        /// Dequeues and destroys the parked GameObjects for one id, and does nothing for an unknown
        /// id. Objects already handed out by Get are no longer in the queue, so they are not
        /// touched.
        /// </summary>
        public void DestroyPlayerModel(int modelId)
        {
            if (_playerModelPools.ContainsKey(modelId))
            {
                while (_playerModelPools[modelId].Count > 0)
                {
                    // Unity defers GameObject.Destroy to the end of the frame, but the object has
                    // already left the queue, so it cannot be handed out again in the meantime.
                    GameObject.Destroy(_playerModelPools[modelId].Dequeue().CacheGameObject);
                }
            }
        }
        #endregion
        #region Weapon
        /// <summary>
        /// Parks a weapon. The pool works on the Transform and its gameObject directly, since
        /// weapons carry no model component here.
        /// </summary>
        public void AddWeaponModel(int modelId, Transform model)
        {
            if (!_weaponModelPools.ContainsKey(modelId))
            {
                _weaponModelPools.Add(modelId, new Queue<Transform>(2));
            }
            _weaponModelPools[modelId].Enqueue(model);
            RePosObject(model.gameObject, model);
        }

        /// <summary>
        /// Hands back a parked weapon on layer 0, or null. Unlike the character and enemy models,
        /// no OnStage call is made.
        /// </summary>
        public Transform GetWeaponModel(int modelId)
        {
            if (_weaponModelPools.ContainsKey(modelId) && _weaponModelPools[modelId].Count > 0)
            {
                Transform model = _weaponModelPools[modelId].Dequeue();
                model.gameObject.layer = _defaultLayer;
                model.gameObject.SetActive(true);
                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Destroys parked weapons for every id, following the same pattern as ClearPlayerModel.
        /// </summary>
        public void CleaWeaponModel()
        {
            foreach (KeyValuePair<int, Queue<Transform>> keyvale in _weaponModelPools)
            {
                DestroyWeaponModel(keyvale.Key);
            }
        }
        /// <summary>
        /// Destroys the parked weapons for one id and leaves the key with an empty queue.
        /// </summary>
        public void DestroyWeaponModel(int modelId)
        {
            if (_weaponModelPools.ContainsKey(modelId))
            {
                while (_weaponModelPools[modelId].Count > 0)
                {
                    GameObject.Destroy(_weaponModelPools[modelId].Dequeue().gameObject);
                }
            }
        }
        #endregion
        #region Sheild
        /// <summary>
        /// Parks a shield Transform, creating a queue of capacity 2 the first time an id is seen.
        /// </summary>
        public void AddSheildModel(int modelId, Transform model)
        {
            if (!_sheildModelPools.ContainsKey(modelId))
            {
                _sheildModelPools.Add(modelId, new Queue<Transform>(2));
            }
            _sheildModelPools[modelId].Enqueue(model);
            RePosObject(model.gameObject, model);
        }

        /// <summary>
        /// Hands back a parked shield on layer 0, or null when none is parked for the id.
        /// </summary>
        public Transform GetSheildModel(int modelId)
        {
            if (_sheildModelPools.ContainsKey(modelId) && _sheildModelPools[modelId].Count > 0)
            {
                Transform model = _sheildModelPools[modelId].Dequeue();
                model.gameObject.layer = _defaultLayer;
                model.gameObject.SetActive(true);
                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Destroys parked shields for every id. Only the inner queues change, so the enumeration
        /// stays valid.
        /// </summary>
        public void CleaSheildModel()
        {
            foreach (KeyValuePair<int, Queue<Transform>> keyvale in _sheildModelPools)
            {
                DestroySheildModel(keyvale.Key);
            }
        }
        /// <summary>
        /// Destroys the parked shields for one id. An unknown id is ignored.
        /// </summary>
        public void DestroySheildModel(int modelId)
        {
            if (_sheildModelPools.ContainsKey(modelId))
            {
                while (_sheildModelPools[modelId].Count > 0)
                {
                    GameObject.Destroy(_sheildModelPools[modelId].Dequeue().gameObject);
                }
            }
        }
        #endregion
        #region Wing
        /// <summary>
        /// Parks a wing Transform. A new id gets a starting queue capacity of 4.
        /// </summary>
        public void AddWingModel(int modelId, Transform model)
        {
            if (!_wingModelPools.ContainsKey(modelId))
            {
                _wingModelPools.Add(modelId, new Queue<Transform>(4));
            }
            _wingModelPools[modelId].Enqueue(model);
            RePosObject(model.gameObject, model);
        }

        /// <summary>
        /// Hands back a parked wing, or null when none is parked.
        /// </summary>
        public Transform GetWingModel(int modelId)
        {
            if (_wingModelPools.ContainsKey(modelId) && _wingModelPools[modelId].Count > 0)
            {
                Transform model = _wingModelPools[modelId].Dequeue();
                // Here activation comes before the layer change, but both finish before returning,
                // so the caller gets an active object on layer 0 as with the other Transform
                // kinds.
                model.gameObject.SetActive(true);
                model.gameObject.layer = _defaultLayer;
                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Destroys parked wings for every id.
        /// </summary>
        public void CleaWingModel()
        {
            foreach (KeyValuePair<int, Queue<Transform>> keyvale in _wingModelPools)
            {
                DestroyWingModel(keyvale.Key);
            }
        }
        /// <summary>
        /// Destroys the parked wings for one id. An unknown id is ignored.
        /// </summary>
        public void DestroyWingModel(int modelId)
        {
            if (_wingModelPools.ContainsKey(modelId))
            {
                while (_wingModelPools[modelId].Count > 0)
                {
                    GameObject.Destroy(_wingModelPools[modelId].Dequeue().gameObject);
                }
            }
        }
        #endregion
        #region EnemyModel
        /// <summary>
        /// Parks an enemy. A new id gets a starting queue capacity of 10, the largest starting size
        /// of any per-id queue here.
        /// </summary>
        public void AddEnemyModel(int modelId, BaseEnemy model)
        {
            if (!_enemyModelPools.ContainsKey(modelId))
            {
                _enemyModelPools.Add(modelId, new Queue<BaseEnemy>(10));
            }
            _enemyModelPools[modelId].Enqueue(model);
            RePosObject(model.CacheGameObject, model.CacheTransform);
        }

        /// <summary>
        /// Hands back a parked enemy on the Enemy layer, then calls OnStage once it is active. It
        /// returns null if none is parked.
        /// </summary>
        public BaseEnemy GetEnemyModel(int modelId)
        {
            if (_enemyModelPools.ContainsKey(modelId) && _enemyModelPools[modelId].Count > 0)
            {
                BaseEnemy model = _enemyModelPools[modelId].Dequeue();
                model.CacheGameObject.layer = _enemyLayer;
                model.CacheGameObject.SetActive(true);
                model.OnStage();
                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Destroys parked enemies for every id.
        /// </summary>
        public void ClearEnemeyModel()
        {
            foreach (KeyValuePair<int, Queue<BaseEnemy>> keyvale in _enemyModelPools)
            {
                DestroyEnemyModel(keyvale.Key);
            }
        }
        /// <summary>
        /// Destroys the parked enemies for one id through their cached GameObject.
        /// </summary>
        public void DestroyEnemyModel(int modelId)
        {
            if (_enemyModelPools.ContainsKey(modelId))
            {
                while (_enemyModelPools[modelId].Count > 0)
                {
                    GameObject.Destroy(_enemyModelPools[modelId].Dequeue().CacheGameObject);
                }
            }
        }
        #endregion
        #region BossModel
        /// <summary>
        /// Parks a boss. A new id gets a starting queue capacity of 1.
        /// </summary>
        public void AddBossModel(int modelId, BaseBoss model)
        {
            if (!_bossModelPools.ContainsKey(modelId))
            {
                _bossModelPools.Add(modelId, new Queue<BaseBoss>(1));
            }
            _bossModelPools[modelId].Enqueue(model);
            RePosObject(model.CacheGameObject, model.CacheTransform);
        }

        /// <summary>
        /// Hands back a parked boss on the Enemy layer and calls OnStage after activation, or
        /// returns null.
        /// </summary>
        public BaseBoss GetBossModel(int modelId)
        {
            if (_bossModelPools.ContainsKey(modelId) && _bossModelPools[modelId].Count > 0)
            {
                BaseBoss model = _bossModelPools[modelId].Dequeue();
                model.CacheGameObject.layer = _enemyLayer;
                model.CacheGameObject.SetActive(true);
                model.OnStage();
                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Destroys parked bosses for every id.
        /// </summary>
        public void CleaBossModel()
        {
            foreach (KeyValuePair<int, Queue<BaseBoss>> keyvale in _bossModelPools)
            {
                DestroyBossModel(keyvale.Key);
            }
        }
        /// <summary>
        /// Destroys the parked bosses for one id. An unknown id is ignored.
        /// </summary>
        public void DestroyBossModel(int modelId)
        {
            if (_bossModelPools.ContainsKey(modelId))
            {
                while (_bossModelPools[modelId].Count > 0)
                {
                    GameObject.Destroy(_bossModelPools[modelId].Dequeue().CacheGameObject);
                }
            }
        }
        #endregion
        #region DefenceMonsterModel
        /// <summary>
        /// Parks a defence monster. A new id gets a starting queue capacity of 1.
        /// </summary>
        public void AddDefenceMonsterModel(int modelId, DefenceMonster model)
        {
            if (!_defenceMonsterModelPools.ContainsKey(modelId))
            {
                _defenceMonsterModelPools.Add(modelId, new Queue<DefenceMonster>(1));
            }
            _defenceMonsterModelPools[modelId].Enqueue(model);
            RePosObject(model.CacheGameObject, model.CacheTransform);
        }

        /// <summary>
        /// Hands back a parked defence monster on the Enemy layer and calls OnStage after
        /// activation, or returns null.
        /// </summary>
        public DefenceMonster GetDefenceMonsterModel(int modelId)
        {
            if (_defenceMonsterModelPools.ContainsKey(modelId) && _defenceMonsterModelPools[modelId].Count > 0)
            {
                DefenceMonster model = _defenceMonsterModelPools[modelId].Dequeue();
                model.CacheGameObject.layer = _enemyLayer;
                model.CacheGameObject.SetActive(true);
                model.OnStage();
                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Destroys parked defence monsters for every id.
        /// </summary>
        public void CleaDefenceMonsterModel()
        {
            foreach (KeyValuePair<int, Queue<DefenceMonster>> keyvale in _defenceMonsterModelPools)
            {
                DestroyDefenceMonsterModel(keyvale.Key);
            }
        }
        /// <summary>
        /// Destroys the parked defence monsters for one id.
        /// </summary>
        public void DestroyDefenceMonsterModel(int modelId)
        {
            if (_defenceMonsterModelPools.ContainsKey(modelId))
            {
                while (_defenceMonsterModelPools[modelId].Count > 0)
                {
                    GameObject.Destroy(_defenceMonsterModelPools[modelId].Dequeue().CacheGameObject);
                }
            }
        }
        #endregion
        #region PetModel
        /// <summary>
        /// Parks a pet. RePosObject has already set the scale to Vector3.one, and the scale is then
        /// set again from GameConst.Vector3One.
        /// </summary>
        public void AddPetModel(int modelId, BasePet model)
        {
            if (!_petModelPools.ContainsKey(modelId))
            {
                _petModelPools.Add(modelId, new Queue<BasePet>(2));
            }
            _petModelPools[modelId].Enqueue(model);
            RePosObject(model.CacheGameObject, model.CacheTransform);
            model.CacheTransform.localScale = GameConst.Vector3One;
            // Zeroing the local rotation means a pet always leaves the pool unrotated, whatever
            // facing it had when it was parked.
            model.CacheTransform.localEulerAngles = GameConst.Vector3Zero;
        }

        /// <summary>
        /// Hands back a parked pet on the Pet layer, or null. Unlike the character and enemy
        /// models, no OnStage call is made.
        /// </summary>
        public BasePet GetPetModel(int modelId)
        {
            if (_petModelPools.ContainsKey(modelId) && _petModelPools[modelId].Count > 0)
            {
                BasePet model = _petModelPools[modelId].Dequeue();
                model.CacheGameObject.layer = _petLayer;
                model.gameObject.SetActive(true);
                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Destroys parked pets for every id.
        /// </summary>
        public void CleaPetModel()
        {
            foreach (KeyValuePair<int, Queue<BasePet>> keyvale in _petModelPools)
            {
                DestroyPetModel(keyvale.Key);
            }
        }

        /// <summary>
        /// Destroys the parked pets for one id through their cached GameObject.
        /// </summary>
        public void DestroyPetModel(int modelId)
        {
            if (_petModelPools.ContainsKey(modelId))
            {
                while (_petModelPools[modelId].Count > 0)
                {
                    GameObject.Destroy(_petModelPools[modelId].Dequeue().CacheGameObject);
                }
            }
        }
        #endregion
        #region TitleModel
        /// <summary>
        /// Parks a title Transform, creating a queue of capacity 2 for a new id.
        /// </summary>
        public void AddTitleModel(int modelId, Transform model)
        {
            if (!_titleModelPools.ContainsKey(modelId))
            {
                _titleModelPools.Add(modelId, new Queue<Transform>(2));
            }
            _titleModelPools[modelId].Enqueue(model);
            RePosObject(model.gameObject, model);
        }

        /// <summary>
        /// Hands back a parked title on layer 0, or null when none is parked.
        /// </summary>
        public Transform GetTitleModel(int modelId)
        {
            if (_titleModelPools.ContainsKey(modelId) && _titleModelPools[modelId].Count > 0)
            {
                Transform model = _titleModelPools[modelId].Dequeue();
                model.gameObject.layer = _defaultLayer;
                model.gameObject.SetActive(true);
                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Destroys parked titles for every id.
        /// </summary>
        public void CleaTitleModel()
        {
            foreach (KeyValuePair<int, Queue<Transform>> keyvale in _titleModelPools)
            {
                DestroyTitleModel(keyvale.Key);
            }
        }
        /// <summary>
        /// Destroys the parked titles for one id. An unknown id is ignored.
        /// </summary>
        public void DestroyTitleModel(int modelId)
        {
            if (_titleModelPools.ContainsKey(modelId))
            {
                while (_titleModelPools[modelId].Count > 0)
                {
                    GameObject.Destroy(_titleModelPools[modelId].Dequeue().gameObject);
                }
            }
        }
        #endregion
        #region TrumpModel
        /// <summary>
        /// Parks a trump Transform, creating a queue of capacity 2 for a new id.
        /// </summary>
        public void AddTrumpModel(int modelId, Transform model)
        {
            if (!_trumpModelPools.ContainsKey(modelId))
            {
                _trumpModelPools.Add(modelId, new Queue<Transform>(2));
            }
            _trumpModelPools[modelId].Enqueue(model);
            RePosObject(model.gameObject, model);
        }

        /// <summary>
        /// Hands back a parked trump on layer 0, or null when none is parked.
        /// </summary>
        public Transform GetTrumpModel(int modelId)
        {
            if (_trumpModelPools.ContainsKey(modelId) && _trumpModelPools[modelId].Count > 0)
            {
                Transform model = _trumpModelPools[modelId].Dequeue();
                model.gameObject.layer = _defaultLayer;
                model.gameObject.SetActive(true);
                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Destroys parked trumps for every id.
        /// </summary>
        public void CleaTrumpModel()
        {
            foreach (KeyValuePair<int, Queue<Transform>> keyvale in _trumpModelPools)
            {
                DestroyTrumpModel(keyvale.Key);
            }
        }
        /// <summary>
        /// Destroys the parked trumps for one id. An unknown id is ignored.
        /// </summary>
        public void DestroyTrumpModel(int modelId)
        {
            if (_trumpModelPools.ContainsKey(modelId))
            {
                while (_trumpModelPools[modelId].Count > 0)
                {
                    GameObject.Destroy(_trumpModelPools[modelId].Dequeue().gameObject);
                }
            }
        }
        #endregion
        #region BasePlayer
        /// <summary>
        /// Parks a BasePlayer under its occupation. It reads gameObject and transform directly
        /// rather than cached references.
        /// </summary>
        public void AddOccuption(Occupation occupation, BasePlayer model)
        {
            if (!_playerPools.ContainsKey(occupation))
            {
                _playerPools.Add(occupation, new Queue<BasePlayer>(4));
            }
            _playerPools[occupation].Enqueue(model);
            RePosObject(model.gameObject, model.transform);
        }

        /// <summary>
        /// Returns the oldest parked player for the occupation, activated on the Player layer. It
        /// returns null when none is parked.
        /// </summary>
        public BasePlayer GetOccuption(Occupation occupation)
        {
            if (_playerPools.ContainsKey(occupation) && _playerPools[occupation].Count > 0)
            {
                BasePlayer model = _playerPools[occupation].Dequeue();
                model.CacheGameObject.layer = _playerLayer;
                model.CacheGameObject.SetActive(true);
                return model;
            }
            else
            {
                return null;
            }
        }
        #endregion
        #region EnemyPlayer
        /// <summary>
        /// Parks an EnemyPlayer in the single unkeyed queue, so any later GetEnemyPlayer call can
        /// return it.
        /// </summary>
        public void AddEnemyPlayer(EnemyPlayer enemyPlayer)
        {
            _enemyPlayerPools.Enqueue(enemyPlayer);
            RePosObject(enemyPlayer.CacheGameObject, enemyPlayer.CacheTransform);
        }

        /// <summary>
        /// Reuses a parked EnemyPlayer. When none is parked, it loads one through ResourcesManager
        /// from the path Enemy/EnemyPlayer instead of returning null, unlike the other Get methods.
        /// </summary>
        public EnemyPlayer GetEnemyPlayer()
        {
            if (_enemyPlayerPools.Count > 0)
            {
                EnemyPlayer enemyPlayer = _enemyPlayerPools.Dequeue();
                enemyPlayer.CacheGameObject.SetActive(true);
                return enemyPlayer;
            }
            else
            {
                return ResourcesManager.Instance.LoadAsset<EnemyPlayer>("Enemy/EnemyPlayer", false);
            }
        }

        #endregion
        #region TreasureBoxModel
        /// <summary>
        /// Parks a treasure box, passing its gameObject together with its cached Transform.
        /// </summary>
        public void AddTreasureBoxModel(int modelId, TreasureBox model)
        {
            if (!_treasureBoxModelPools.ContainsKey(modelId))
            {
                _treasureBoxModelPools.Add(modelId, new Queue<TreasureBox>(2));
            }
            _treasureBoxModelPools[modelId].Enqueue(model);
            RePosObject(model.gameObject, model.CacheTransform);
        }

        /// <summary>
        /// Hands back a parked treasure box on the TreasureBox layer, or null.
        /// </summary>
        public TreasureBox GetTreasureBoxModel(int modelId)
        {
            if (_treasureBoxModelPools.ContainsKey(modelId) && _treasureBoxModelPools[modelId].Count > 0)
            {
                TreasureBox model = _treasureBoxModelPools[modelId].Dequeue();
                model.gameObject.layer = _treasureBoxLayer;
                model.gameObject.SetActive(true);
                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Destroys parked treasure boxes for every id.
        /// </summary>
        public void ClearTreasureBoxModel()
        {
            foreach (KeyValuePair<int, Queue<TreasureBox>> keyvale in _treasureBoxModelPools)
            {
                DestroyTreasureBoxModel(keyvale.Key);
            }
        }
        /// <summary>
        /// Destroys the parked treasure boxes for one id. An unknown id is ignored.
        /// </summary>
        public void DestroyTreasureBoxModel(int modelId)
        {
            if (_treasureBoxModelPools.ContainsKey(modelId))
            {
                while (_treasureBoxModelPools[modelId].Count > 0)
                {
                    GameObject.Destroy(_treasureBoxModelPools[modelId].Dequeue().gameObject);
                }
            }
  }
        #endregion
        #region TransportCarModel
        /// <summary>
        /// Parks a transport car, passing its gameObject together with its cached Transform.
        /// </summary>
        public void AddTransportCarModel(int modelId, TransportCar model)
        {
            if (!_transportCarModelPools.ContainsKey(modelId))
            {
                _transportCarModelPools.Add(modelId, new Queue<TransportCar>(2));
            }
            _transportCarModelPools[modelId].Enqueue(model);
            RePosObject(model.gameObject, model.CacheTransform);
        }

        /// <summary>
        /// Hands back a parked transport car on the Transport layer, or null when none is parked.
        /// </summary>
        public TransportCar GetTransportCarModel(int modelId)
        {
            if (_transportCarModelPools.ContainsKey(modelId) && _transportCarModelPools[modelId].Count > 0)
            {
                TransportCar model = _transportCarModelPools[modelId].Dequeue();
                model.gameObject.layer = _transportLayer;
                model.gameObject.SetActive(true);
                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Destroys parked transport cars for every id. Only the inner queues change, so the
        /// enumeration stays valid.
        /// </summary>
        public void ClearTransportCarModel()
        {
            foreach (KeyValuePair<int, Queue<TransportCar>> keyvale in _transportCarModelPools)
            {
                DestroyTransportCarModel(keyvale.Key);
            }
        }
        /// <summary>
        /// Destroys the parked transport cars for one id. The key stays, mapped to an empty queue.
        /// </summary>
        public void DestroyTransportCarModel(int modelId)
        {
            if (_transportCarModelPools.ContainsKey(modelId))
            {
                while (_transportCarModelPools[modelId].Count > 0)
                {
                    GameObject.Destroy(_transportCarModelPools[modelId].Dequeue().gameObject);
                }
            }
 }
        #endregion 
    }
}
