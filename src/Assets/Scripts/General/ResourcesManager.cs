/*
 * Loads and caches game assets from Unity Resources and from asset bundles, and hands out clones
 * of character, equipment, pet, transport car and treasure box models. Plain assets go through
 * LoadResource, which checks a path-keyed dictionary before it calls Resources.Load and stores the
 * result only when asked to. Each model kind has its own id-keyed dictionary of loaded prefabs,
 * served by Get, Preload, a coroutine loader, Add, Remove and Clear methods. Get takes an instance
 * from GamePool first and otherwise clones the cached prefab. Preload fills the cache by trying
 * Resources and then an asset bundle before it calls back. ClearResource empties several of these
 * caches step by step together with the matching GamePool entries, and every dictionary is created
 * in Awake, so nothing here can be used before Awake has run.
 */
using Assets.Scripts.AssetBundle;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Pet;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.General
{
    /// <summary>
    /// A MonoBehaviour singleton: every loader and the cache clearing run as coroutines on this
    /// component, so they stop if its GameObject is deactivated or destroyed.
    /// </summary>
    public class ResourcesManager : MonoBehaviourSingleton<ResourcesManager>
    {
        /// <summary>
        /// 路径_文件
        /// </summary>
        private Dictionary<string, UnityEngine.Object> _resourcesDictionary;
        /// <summary>
        /// Id-keyed caches of loaded prefab templates, one per model kind. Get methods return
        /// clones or pooled instances, never these templates. Add methods replace an existing entry
        /// without destroying the old one.
        /// </summary>
        private Dictionary<int, PlayerModel> _playerModelCache;
        private Dictionary<int, Transform> _weaponCache;
        private Dictionary<int, Transform> _sheildCache;
        private Dictionary<int, Transform> _wingCache;
        private Dictionary<int, BasePet> _petCache;
        private Dictionary<int, TransportCar> _transportCarCache;
        private Dictionary<int, TreasureBox> _treasureBoxCache;

        protected override void Awake()
        {
            // The base Awake is called before the dictionaries are built. Every load and cache
            // method below reads them, so none may run before this point.
            base.Awake();
            _resourcesDictionary = new Dictionary<string, Object>();
            // Capacities are only starting sizes taken from config counts, and a dictionary still
            // grows past them. With 10 GodSuitConfig entries the player cache starts at 11, and
            // with 6 GodWeaponConfig entries the weapon and shield caches both start at 17.
            int playerModelCount = GodSuitConfig.GetDictionary().Count + 1;
            _playerModelCache = new Dictionary<int, PlayerModel>(playerModelCount);
            int weaponCount = playerModelCount + GodWeaponConfig.GetDictionary().Count;
            _weaponCache = new Dictionary<int, Transform>(weaponCount);
            _sheildCache = new Dictionary<int, Transform>(weaponCount);
            _wingCache = new Dictionary<int, Transform>(ForgeWingEvolutionConfig.GetDictionary().Count);
            _petCache = new Dictionary<int, BasePet>(PetConfig.GetDictionary().Count);
            // Transport cars and treasure boxes both take their starting size from the
            // EscortConfig count.
            _transportCarCache = new Dictionary<int, TransportCar>(EscortConfig.GetDictionary().Count);
            _treasureBoxCache = new Dictionary<int, TreasureBox>(EscortConfig.GetDictionary().Count);
        }

        public void ClearResource()
        {
            // Returns at once; the clearing itself runs later, spread over the steps of
            // StartClearCache.
            StartCoroutine(StartClearCache());
        }

        private IEnumerator StartClearCache()
        {
            // The first yield moves the first clear to the next frame. After that, each cache is
            // cleared in its own step with a GameConst.WaitOneSeconds wait between steps, so the
            // destroy work is spread out. Only the boss, title, player, weapon, wing and pet
            // caches are cleared in this sequence. Shields, transport cars and treasure boxes have
            // their own Clear methods.
            yield return null;
            EnemyManager.Instance.ClearBossCache();
            yield return GameConst.WaitOneSeconds;
            TitleManager.Instance.ClearCache();
            yield return GameConst.WaitOneSeconds;
            ClearPlayerModelCache();
            yield return GameConst.WaitOneSeconds;
            ClearWeaponModelCache();
            yield return GameConst.WaitOneSeconds;
            ClearWingModelCache();
            yield return GameConst.WaitOneSeconds;
            ClearPetModelCache();
            yield return GameConst.WaitOneSeconds;
        }

        public void LoadAssetAsync(string path)
        {
            // Starts the load and returns with no callback. Callers can poll ContainsAsset(path)
            // to learn when the asset has been stored.
            StartCoroutine(LoadAsync(path));
        }

        public bool ContainsAsset(string path)
        {
            // True once the path has been stored, either by LoadResource with isCache set or by a
            // finished LoadAsync.
            return _resourcesDictionary.ContainsKey(path);
        }

        private IEnumerator LoadAsync(string path)
        {
            // Always requests the GameObject type. A later LoadResource<T> on the same path casts
            // the stored object to T with as.
            ResourceRequest request = Resources.LoadAsync<GameObject>(path);
            yield return request;
            // Keyed by the exact path string the caller passed, so another spelling of the same
            // path makes a separate entry.
            _resourcesDictionary.Add(path, request.asset);
        }

        public T LoadResource<T>(string path, bool isCache) where T : UnityEngine.Object
        {
            // A cached entry always wins over Resources and is cast with as. An entry of another
            // type therefore yields null, with no fallback to Resources.Load.
            if (_resourcesDictionary.ContainsKey(path)) return _resourcesDictionary[path] as T;
            T slot = Resources.Load<T>(path);
            // A result is stored only when isCache is true and it is not null. Uncached paths go
            // to Resources.Load on every call.
            if (isCache && slot != null) _resourcesDictionary.Add(path, slot);
            return slot;
        }

        public GameObject LoadFormAsset(string formPath, string formName)
        {
            // The bundle key is the lowercased form path plus .data, so "UI/Login" looks for the
            // loaded bundle "ui/login.data". formName is the asset name inside that bundle.
            string key = formPath.ToLower() + ".data";
            if (AssetBundleManager.m_LoadedAssetBundles.ContainsKey(key))
            {
                LoadedAssetBundle loadedBundle = AssetBundleManager.m_LoadedAssetBundles[key];
                // Returns a new clone of the bundle asset, cast to GameObject with as.
                return Instantiate(loadedBundle.m_AssetBundle.LoadAsset(formName)) as GameObject;
            }

            // When that bundle is not loaded, the form is instantiated from Resources at formPath,
            // uncached.
            return LoadAsset(formPath);
        }

        public GameObject LoadAsset(string path, bool isCache = false)
        {
            // Loads as Object and then casts to GameObject, so any asset at the path that is not a
            // GameObject gives a null slot.
            GameObject slot = LoadResource<Object>(path, isCache) as GameObject;
            GameObject go = Instantiate(slot);
            // The failure is logged with its path, and the null result is still returned to the
            // caller.
            if (go == null) Debug.LogError("LoadAsset failed  path=" + path);
            return go;
        }

        public T LoadAsset<T>(string path, bool isCache = false) where T : UnityEngine.Object
        {
            // Same as the GameObject overload but keeps the type T. For a component type,
            // Instantiate copies the whole GameObject and returns the component on the copy.
            T slot = LoadResource<T>(path, isCache);
            T go = Instantiate(slot);
            if (go == null) Debug.LogError("LoadAsset failed  path=" + path);
            return go;
        }

        public Object Load(string path, bool isCache = false)
        {
            // Returns the asset itself, not a clone. With isCache false, nothing is stored.
            return LoadResource<Object>(path, isCache);
        }

        public T Load<T>(string path, bool isCache = false) where T : UnityEngine.Object
        {
            return LoadResource<T>(path, isCache);
        }

        public void CheckCacheResource()
        {
            // Entirely delegated to SpriteManager.
            SpriteManager.Instance.LoadActivityResource();
        }

        public AssetBundleLoadAssetOperation LoadSpriteAsync(int spriteId)
        {
            // Bundle names follow the pattern kind/id.data, with the id string as the asset name:
            // sprite 1203 reads asset "1203" from "icon/1203.data". The Load* coroutines below run
            // such an operation with StartCoroutine before they read it with GetAsset.
            return AssetBundleManager.LoadAssetAsync("icon/" + spriteId + ".data", spriteId.ToString(), typeof(Sprite));
        }

        public AssetBundleLoadAssetOperation LoadMapAsync(int mapId)
        {
            // Same naming as LoadSpriteAsync, but typed GameObject; the enemy, boss, title and
            // trump methods below follow the same pattern.
            return AssetBundleManager.LoadAssetAsync("map/" + mapId + ".data", mapId.ToString(), typeof(GameObject));
        }

        public AssetBundleLoadAssetOperation LoadEnemyAsync(int enemyId)
        {
            return AssetBundleManager.LoadAssetAsync("enemy/" + enemyId + ".data", enemyId.ToString(), typeof(GameObject));
        }

        public AssetBundleLoadAssetOperation LoadBossAsync(int bossId)
        {
            return AssetBundleManager.LoadAssetAsync("boss/" + bossId + ".data", bossId.ToString(), typeof(GameObject));
        }

        public AssetBundleLoadAssetOperation LoadTitleAsync(int titleId)
        {
            return AssetBundleManager.LoadAssetAsync("title/" + titleId + ".data", titleId.ToString(), typeof(GameObject));
        }

        public AssetBundleLoadAssetOperation LoadTrumpAsync(int trumpId)
        {
            return AssetBundleManager.LoadAssetAsync("trump/" + trumpId + ".data", trumpId.ToString(), typeof(GameObject));
        }

        /// <summary>
        /// 获取具体的模型(使用池中的模型)
        /// </summary>
        /// <returns>The model.</returns>
        /// <param name="occupation">Occupation.</param>
        /// <param name="modelId">Model identifier.</param>
        public PlayerModel GetPlayerModel(Occupation occupation, int modelId)
        {
            // Lookup order is a pooled instance for this id, then a clone of the cached prefab,
            // then the occupation's default model. An id that is not cached is never loaded here.
            // It is replaced by RoleClassConfig's DefaultModel, so call PreloadPlayerModel first
            // to get the exact model.
            PlayerModel modelTransform = GamePool.Instance.GetPlayerModel(modelId);
            if (modelTransform == null)
            {
                if (_playerModelCache.ContainsKey(modelId))
                {
                    // A fresh clone gets its id and an OnStage call before it is returned.
                    // Instances from the pool are returned as the pool gives them.
                    modelTransform = Instantiate(_playerModelCache[modelId]) as PlayerModel;
                    modelTransform.SetModelId(modelId);
                    modelTransform.OnStage();
                }
                else
                {
                    // modelId is reassigned here, so everything after this line uses the default
                    // id, including the pool lookup, the cache key and SetModelId. For example,
                    // asking for model 305 with an occupation whose DefaultModel is 100 returns
                    // model 100.
                    modelId = RoleClassConfig.Get((int)occupation).DefaultModel;
                    modelTransform = GamePool.Instance.GetPlayerModel(modelId);
                    if (modelTransform == null)
                    {
                        if (!_playerModelCache.ContainsKey(modelId))
                        {
                            // The default model is loaded synchronously from Resources under
                            // Player/<id> and cached under that id. Later calls for the same
                            // occupation then clone it without a load.
                            PlayerModel model = LoadResource<PlayerModel>("Player/" + modelId, false);                            
                            _playerModelCache.Add(modelId, model);
                        }
                        modelTransform = Instantiate(_playerModelCache[modelId]) as PlayerModel;
                        modelTransform.SetModelId(modelId);
                        modelTransform.OnStage();
                    }
                }
            }
            return modelTransform;
        }

        /// <summary>
        /// Private; only LoadPlayerModel fills the cache through it, while GetPlayerModel adds
        /// default models directly.
        /// </summary>
        private void AddPlayerModelCache(int modelId, PlayerModel modelTransform)
        {
            if (_playerModelCache.ContainsKey(modelId))
            {
                _playerModelCache[modelId] = modelTransform;
            }
            else
            {
                _playerModelCache.Add(modelId, modelTransform);
            }
        }

        public void RemovePlayerModel(int modelId)
        {
            if (_playerModelCache.ContainsKey(modelId))
            {
                // Destroys the GameObject of the cached prefab and drops the entry; an unknown id
                // does nothing. Clones already made from the prefab are separate objects and are
                // not touched.
                Destroy(_playerModelCache[modelId].gameObject);
                _playerModelCache.Remove(modelId);
            }
        }

        public void ClearPlayerModelCache()
        {
            // Keys are copied to an array, each cached object is passed to Destroy, and only then
            // is the dictionary cleared. GamePool's player models are cleared last.
            int[] keyArray = new int[_playerModelCache.Count];
            _playerModelCache.Keys.CopyTo(keyArray, 0);
            for (int i = 0; i < keyArray.Length; i++)
            {
                Destroy(_playerModelCache[keyArray[i]]);
            }
            _playerModelCache.Clear();

            GamePool.Instance.ClearPlayerModel();
        }

        public AssetBundleLoadAssetOperation LoadPlayerModelAsync(int modelId)
        {
            // The bundle path uses lowercase player/<id>.data, while the Resources path used by
            // the loaders is Player/<id>.
            return AssetBundleManager.LoadAssetAsync("player/" + modelId + ".data", modelId.ToString(), typeof(GameObject));
        }

        /// <summary>
        /// 预加载具体的模型
        /// </summary>
        /// <param name="modelId">Model identifier.</param>
        public void PreloadPlayerModel(int modelId, System.Action<int> onLoadBack = null)
        {
            // For a cached id the callback runs synchronously inside this call. Otherwise it comes
            // later, from the coroutine.
            if (_playerModelCache.ContainsKey(modelId))
            {
                if (onLoadBack != null)
                    onLoadBack(modelId);
            }

            else
                StartCoroutine(LoadPlayerModel(modelId, onLoadBack));
        }

        private IEnumerator LoadPlayerModel(int modelId, System.Action<int> onLoadBack)
        {
            // Resources is tried first, synchronously and uncached in the path dictionary. The
            // bundle is requested only when nothing is found there.
            PlayerModel playerModel = LoadResource<PlayerModel>("Player/" + modelId, false);
            if (playerModel == null)
            {
                AssetBundleLoadAssetOperation request = LoadPlayerModelAsync(modelId);
                // A null request means no bundle load was started. The callback still fires, so
                // receiving it does not mean the model was cached.
                if (request == null)
                {
                    if (onLoadBack != null)
                        onLoadBack(modelId);
                    yield break;
                }
                else
                {
                    // Waits for the bundle operation by running it as a nested coroutine.
                    yield return StartCoroutine(request);

                    // If the operation is not done after the wait, nothing is cached and the
                    // bundle is not unloaded, but the callback below still runs.
                    if (request.IsDone())
                    {
                        GameObject go = request.GetAsset<GameObject>();
                        if (go != null)
                        {
                            // Caches the PlayerModel component of the bundle's prefab and stamps
                            // the cached template with its id.
                            AddPlayerModelCache(modelId, go.GetComponent<PlayerModel>());
                            _playerModelCache[modelId].SetModelId(modelId);
                        }
                        else
                        {
                            Debug.LogError("server not contains player: " + modelId);
                        }

                        // Waits one frame after caching, then unloads the bundle with false
                        // passed.
                        yield return null;
                        AssetBundleManager.UnloadAssetBundle("player/" + modelId + ".data", false);
                    }
                }
            }
            else
            {
                AddPlayerModelCache(modelId, playerModel);
                _playerModelCache[modelId].SetModelId(modelId);
            }


            // Reached on every path that does not exit early, whether the load succeeded or
            // failed. Callers should check the cache or call GetPlayerModel rather than take the
            // callback as success.
            if (onLoadBack != null)
                onLoadBack(modelId);
            yield break;
        }

        /// <summary>
        /// 获取武器模型
        /// </summary>
        /// <returns>The weapon model.</returns>
        /// <param name="occupation">Occupation.</param>
        /// <param name="modelId">Model identifier.</param>
        public Transform GetWeaponModel(Occupation occupation, int modelId)
        {
            // Same order as GetPlayerModel: pool, then a clone of the cached prefab, then
            // RoleClassConfig's DefaultWeapon loaded from Resources under Weapon/<id>. Unlike
            // player models, a clone gets no id and no stage call here.
            Transform modelTransform = GamePool.Instance.GetWeaponModel(modelId);
            if (modelTransform == null)
            {
                if (_weaponCache.ContainsKey(modelId))
                {
                    modelTransform = Instantiate(_weaponCache[modelId]) as Transform;
                }
                else
                {
                    // From here modelId is the default weapon id, so the pool lookup and the cache
                    // entry below use it instead of the requested id.
                    modelId = RoleClassConfig.Get((int)occupation).DefaultWeapon;
                    modelTransform = GamePool.Instance.GetWeaponModel(modelId);
                    if (modelTransform == null)
                    {
                        if (!_weaponCache.ContainsKey(modelId))
                        {
                            Transform model = LoadResource<Transform>("Weapon/" + modelId, false);
                            _weaponCache.Add(modelId, model);
                        }
                        modelTransform = Instantiate(_weaponCache[modelId]) as Transform;
                    }
                }
            }
            return modelTransform;
        }

        /// <summary>
        /// Public, so code outside this class can register a weapon prefab under an id directly.
        /// </summary>
        public void AddWeaponModelCache(int modelId, Transform modelTransform)
        {
            if (_weaponCache.ContainsKey(modelId))
            {
                _weaponCache[modelId] = modelTransform;
            }
            else
            {
                _weaponCache.Add(modelId, modelTransform);
            }
        }

        public void RemoveWeaponModel(int modelId)
        {
            if (_weaponCache.ContainsKey(modelId))
            {
                // Destroys the cached prefab's GameObject and removes the entry; ids not in the
                // cache are ignored.
                Destroy(_weaponCache[modelId].gameObject);
                _weaponCache.Remove(modelId);
            }
        }

        public void ClearWeaponModelCache()
        {
            // Same destroy-then-clear sequence as the player cache, followed by GamePool's weapon
            // entries.
            int[] keyArray = new int[_weaponCache.Count];
            _weaponCache.Keys.CopyTo(keyArray, 0);
            for (int i = 0; i < keyArray.Length; i++)
            {
                Destroy(_weaponCache[keyArray[i]]);
            }
            _weaponCache.Clear();

            GamePool.Instance.CleaWeaponModel();
        }

        /// <summary>
        /// 预加载武器模型
        /// </summary>
        /// <param name="modelId">Model identifier.</param>
        public void PreloadWeaponModel(int modelId, System.Action<int> onLoadBack = null)
        {
            if (_weaponCache.ContainsKey(modelId))
            {
                if (onLoadBack != null)
                    onLoadBack(modelId);
            }

            else
                StartCoroutine(LoadWeaponModel(modelId, onLoadBack));
        }

        private IEnumerator LoadWeaponModel(int modelId, System.Action<int> onLoadBack)
        {
            // Mirrors LoadPlayerModel, except that it caches the prefab's Transform and does not
            // wait a frame before unloading the bundle.
            Transform modelTransform = LoadResource<Transform>("Weapon/" + modelId, false);
            if (modelTransform == null)
            {
                AssetBundleLoadAssetOperation request = LoadWeaponAsync(modelId);

                // The callback still fires when no bundle request could be made.
                if (request == null)
                {
                    if (onLoadBack != null)
                        onLoadBack(modelId);
                    yield break;
                }
                else
                {
                    yield return StartCoroutine(request);

                    if (request.IsDone())
                    {
                        GameObject go = request.GetAsset<GameObject>();
                        if (go != null)
                        {
                            // Caches the root Transform of the loaded prefab under the requested
                            // id.
                            modelTransform = go.transform;
                            AddWeaponModelCache(modelId, modelTransform);
                        }
                        else
                        {
                            Debug.LogError("server not contains weapon: " + modelId);
                        }

                        // This bundle name must match the one built in LoadWeaponAsync for the
                        // unload to reach it.
                        AssetBundleManager.UnloadAssetBundle("weapon/" + modelId + ".data", false);
                    }
                }
            }
            else
            {
                AddWeaponModelCache(modelId, modelTransform);
            }

            // Runs on success and on failure alike.
            if (onLoadBack != null)
                onLoadBack(modelId);
            yield break;
        }

        public AssetBundleLoadAssetOperation LoadWeaponAsync(int weaponId)
        {
            // weapon/<id>.data with asset <id>; LoadWeaponModel unloads this same bundle name
            // after reading it.
            return AssetBundleManager.LoadAssetAsync("weapon/" + weaponId + ".data", weaponId.ToString(), typeof(GameObject));
        }

        /// <summary>
        /// 获取副武器模型
        /// </summary>
        /// <returns>The sheild model.</returns>
        /// <param name="occupation">Occupation.</param>
        /// <param name="modelId">Model identifier.</param>
        public Transform GetSheildModel(Occupation occupation, int modelId)
        {
            // Follows GetWeaponModel. The fallback id also comes from the class's DefaultWeapon
            // and is looked up under Sheild/s<id> in Resources and in the shield cache.
            Transform modelTransform = GamePool.Instance.GetSheildModel(modelId);
            if (modelTransform == null)
            {
                if (_sheildCache.ContainsKey(modelId))
                {
                    modelTransform = Instantiate(_sheildCache[modelId]) as Transform;
                }
                else
                {
                    modelId = RoleClassConfig.Get((int)occupation).DefaultWeapon;
                    modelTransform = GamePool.Instance.GetSheildModel(modelId);
                    if (modelTransform == null)
                    {
                        if (!_sheildCache.ContainsKey(modelId))
                        {
                            // The Resources path carries an s prefix, so id 12 loads Sheild/s12.
                            Transform model = LoadResource<Transform>("Sheild/s" + modelId, false);
                            _sheildCache.Add(modelId, model);
                        }
                        modelTransform = Instantiate(_sheildCache[modelId]) as Transform;
                    }
                }
            }
            return modelTransform;
        }

        public void AddSheildModelCache(int modelId, Transform modelTransform)
        {
            if (_sheildCache.ContainsKey(modelId))
            {
                _sheildCache[modelId] = modelTransform;
            }
            else
            {
                _sheildCache.Add(modelId, modelTransform);
            }
        }

        public void RemoveSheildModel(int modelId)
        {
            if (_sheildCache.ContainsKey(modelId))
            {
                Destroy(_sheildCache[modelId].gameObject);
                _sheildCache.Remove(modelId);
            }
        }

        public void ClearSheildModelCache()
        {
            // Same clearing as the weapon cache, then GamePool's shield entries.
            int[] keyArray = new int[_sheildCache.Count];
            _sheildCache.Keys.CopyTo(keyArray, 0);
            for (int i = 0; i < keyArray.Length; i++)
            {
                Destroy(_sheildCache[keyArray[i]]);
            }
            _sheildCache.Clear();
            GamePool.Instance.CleaSheildModel();
        }

        /// <summary>
        /// 预加载副武器模型
        /// </summary>
        /// <param name="modelId">Model identifier.</param>
        public void PreloadSheildModel(int modelId, System.Action<int> onLoadBack = null)
        {
            if (_sheildCache.ContainsKey(modelId))
            {
                if (onLoadBack != null)
                    onLoadBack(modelId);
            }

            else
                StartCoroutine(LoadSheildModel(modelId, onLoadBack));
        }

        private IEnumerator LoadSheildModel(int modelId, System.Action<int> onLoadBack)
        {
            // The Resources path Sheild/s<id>, the bundle sheild/s<id>.data and the asset name
            // inside it all carry the s prefix; the cache key is the bare id.
            Transform modelTransform = LoadResource<Transform>("Sheild/s" + modelId, false);
            if (modelTransform == null)
            {
                AssetBundleLoadAssetOperation request = LoadSheildAsync(modelId);

                if (request == null)
                {
                    if (onLoadBack != null)
                        onLoadBack(modelId);
                    yield break;
                }
                else
                {
                    yield return StartCoroutine(request);

                    if (request.IsDone())
                    {
                        GameObject go = request.GetAsset<GameObject>();
                        if (go != null)
                        {
                            modelTransform = go.transform;
                            AddSheildModelCache(modelId, modelTransform);
                        }
                        else
                        {
                            Debug.LogError("server not contains sheild: s" + modelId);
                        }

                        AssetBundleManager.UnloadAssetBundle("sheild/s" + modelId + ".data", false);
                    }
                }
            }
            else
            {
                AddSheildModelCache(modelId, modelTransform);
            }

            if (onLoadBack != null)
                onLoadBack(modelId);
            yield break;
        }

        public AssetBundleLoadAssetOperation LoadSheildAsync(int sheild)
        {
            // Shield 12 reads asset "s12" from bundle "sheild/s12.data".
            return AssetBundleManager.LoadAssetAsync("sheild/s" + sheild + ".data", "s" + sheild, typeof(GameObject));
        }

        /// <summary>
        /// 获取翅膀模型
        /// </summary>
        /// <returns>The wing model.</returns>
        /// <param name="modelId">Model identifier.</param>
        public Transform GetWingModel(int modelId)
        {
            // No default fallback here. When the id is neither pooled nor cached, a preload is
            // started and null is returned, so the caller must handle null and ask again after the
            // load has finished.
            Transform modelTransform = GamePool.Instance.GetWingModel(modelId);
            if (modelTransform == null)
            {
                if (_wingCache.ContainsKey(modelId))
                {
                    modelTransform = Instantiate(_wingCache[modelId]) as Transform;
                }
                else
                {
                    // Starts LoadWingModel without a callback; this call returns before the cache
                    // is filled.
                    PreloadWingModel(modelId);
                }
            }
            return modelTransform;
        }

        public void AddWingModelCache(int modelId, Transform modelTransform)
        {
            if (_wingCache.ContainsKey(modelId))
            {
                _wingCache[modelId] = modelTransform;
            }
            else
            {
                _wingCache.Add(modelId, modelTransform);
            }
        }

        public void RemoveWingModel(int modelId)
        {
            if (_wingCache.ContainsKey(modelId))
            {
                Destroy(_wingCache[modelId].gameObject);
                _wingCache.Remove(modelId);
            }
        }

        public void ClearWingModelCache()
        {
            int[] keyArray = new int[_wingCache.Count];
            _wingCache.Keys.CopyTo(keyArray, 0);
            for (int i = 0; i < keyArray.Length; i++)
            {
                Destroy(_wingCache[keyArray[i]]);
            }
            _wingCache.Clear();
            GamePool.Instance.CleaWingModel();
        }

        /// <summary>
        /// 预加载翅膀模型
        /// </summary>
        /// <param name="modelId">Model identifier.</param>
        public void PreloadWingModel(int modelId, System.Action<int> onLoadBack = null)
        {
            if (_wingCache.ContainsKey(modelId))
            {
                if (onLoadBack != null)
                    onLoadBack(modelId);
            }

            else
                StartCoroutine(LoadWingModel(modelId, onLoadBack));
        }

        private IEnumerator LoadWingModel(int modelId, System.Action<int> onLoadBack)
        {
            // Resources Wing/<id> is tried before the wing/<id>.data bundle.
            Transform modelTransform = LoadResource<Transform>("Wing/" + modelId, false);
            if (modelTransform == null)
            {
                AssetBundleLoadAssetOperation request = LoadWingAsync(modelId);

                if (request == null)
                {
                    if (onLoadBack != null)
                        onLoadBack(modelId);
                    yield break;
                }
                else
                {
                    yield return StartCoroutine(request);

                    if (request.IsDone())
                    {
                        GameObject go = request.GetAsset<GameObject>();
                        if (go != null)
                        {
                            // Only the Transform is cached, with no component lookup, unlike the
                            // pet, car and box loaders.
                            modelTransform = go.transform;
                            AddWingModelCache(modelId, modelTransform);
                        }
                        else
                        {
                            Debug.LogError("server not contains wing: " + modelId);
                        }

                        AssetBundleManager.UnloadAssetBundle("wing/" + modelId + ".data", false);
                    }
                }
            }
            else
            {
                AddWingModelCache(modelId, modelTransform);
            }

            if (onLoadBack != null)
                onLoadBack(modelId);
            yield break;
        }

        public AssetBundleLoadAssetOperation LoadWingAsync(int wingId)
        {
            return AssetBundleManager.LoadAssetAsync("wing/" + wingId + ".data", wingId.ToString(), typeof(GameObject));
        }

        /// <summary>
        /// 获取宠物模型
        /// </summary>
        /// <returns>The pet model.</returns>
        /// <param name="modelId">Model identifier.</param>
        public BasePet GetPetModel(int modelId)
        {
            // Like GetWingModel, this returns null and starts a preload when the id is not cached.
            // A new clone gets SetUp before SetModelId.
            BasePet modelTransform = GamePool.Instance.GetPetModel(modelId);
            if (modelTransform == null)
            {
                if (_petCache.ContainsKey(modelId))
                {
                    modelTransform = Instantiate(_petCache[modelId]) as BasePet;
                    modelTransform.SetUp();
                    modelTransform.SetModelId(modelId);
                }
                else
                {
                    PreloadPetModel(modelId);
                }
            }
            return modelTransform;
        }

        public void AddPetModelCache(int modelId, BasePet model)
        {
            // Stamps the id on the prefab before storing it, in both the replace and the add
            // branch.
            model.SetModelId(modelId);
            if (_petCache.ContainsKey(modelId))
            {
                _petCache[modelId] = model;
            }
            else
            {
                _petCache.Add(modelId, model);
            }
        }

        public void RemovePetModel(int modelId)
        {
            if (_petCache.ContainsKey(modelId))
            {
                Destroy(_petCache[modelId].gameObject);
                _petCache.Remove(modelId);
            }
        }

        public void ClearPetModelCache()
        {
            int[] keyArray = new int[_petCache.Count];
            _petCache.Keys.CopyTo(keyArray, 0);
            for (int i = 0; i < keyArray.Length; i++)
            {
                Destroy(_petCache[keyArray[i]]);
            }
            _petCache.Clear();
            GamePool.Instance.CleaPetModel();
        }

        /// <summary>
        /// 预加载宠物模型
        /// </summary>
        /// <param name="modelId">Model identifier.</param>
        public void PreloadPetModel(int modelId, System.Action<int> onLoadBack = null)
        {
            if (_petCache.ContainsKey(modelId))
            {
                if (onLoadBack != null)
                    onLoadBack(modelId);
            }
            else
            {
                StartCoroutine(LoadPetModel(modelId, onLoadBack));
            }
        }

        private IEnumerator LoadPetModel(int modelId, System.Action<int> onLoadBack)
        {
            // Loads the BasePet component from Resources under Pet/<id>. A prefab there without
            // that component counts as not found, and the bundle is tried instead.
            BasePet model = LoadResource<BasePet>("Pet/" + modelId, false);
            if (model == null)
            {
                AssetBundleLoadAssetOperation request = LoadPetAsync(modelId);

                if (request == null)
                {
                    if (onLoadBack != null)
                        onLoadBack(modelId);
                    yield break;
                }
                else
                {
                    yield return StartCoroutine(request);

                    if (request.IsDone())
                    {
                        GameObject go = request.GetAsset<GameObject>();
                        // A bundle prefab without a BasePet component is treated the same as a
                        // missing asset and logged.
                        model = go != null ? go.GetComponent<BasePet>() : null;
                        if (model != null)
                        {
                            AddPetModelCache(modelId, model);
                        }
                        else
                        {
                            Debug.LogError("server not contains pet: " + modelId);
                        }

                        // The bundle is unloaded even when no pet was cached from it.
                        AssetBundleManager.UnloadAssetBundle("pet/" + modelId + ".data", false);
                    }
                }
            }
            else
            {
                AddPetModelCache(modelId, model);
            }

            if (onLoadBack != null)
                onLoadBack(modelId);
            yield break;
        }

        public AssetBundleLoadAssetOperation LoadPetAsync(int petId)
        {
            return AssetBundleManager.LoadAssetAsync("pet/" + petId + ".data", petId.ToString(), typeof(GameObject));
        }

        /// <summary>
        /// 获取运送车模型
        /// </summary>
        /// <returns>The transport car model.</returns>
        /// <param name="modelId">Model identifier.</param>
        public TransportCar GetTransportCarModel(int modelId)
        {
            // Pool, then a clone of the cached prefab. Otherwise a preload starts and this call
            // returns null.
            TransportCar modelTransform = GamePool.Instance.GetTransportCarModel(modelId);
            if (modelTransform == null)
            {
                if (_transportCarCache.ContainsKey(modelId))
                {
                    modelTransform = Instantiate(_transportCarCache[modelId]) as TransportCar;
                }
                else
                {
                    PreloadTransportCarModel(modelId);
                }
            }
            return modelTransform;
        }

        /// <summary>
        /// Unlike the pet cache, no id is set on the car when it is stored.
        /// </summary>
        public void AddTransportCarModelCache(int modelId, TransportCar model)
        {
            if (_transportCarCache.ContainsKey(modelId))
            {
                _transportCarCache[modelId] = model;
            }
            else
            {
                _transportCarCache.Add(modelId, model);
            }
        }

        public void RemoveTransportCarModel(int modelId)
        {
            if (_transportCarCache.ContainsKey(modelId))
            {
                Destroy(_transportCarCache[modelId].gameObject);
                _transportCarCache.Remove(modelId);
            }
        }

        public void ClearTransportCarModelCache()
        {
            // Destroys the cached car prefabs, clears the dictionary, then clears GamePool's
            // transport car entries.
            int[] keyArray = new int[_transportCarCache.Count];
            _transportCarCache.Keys.CopyTo(keyArray, 0);
            for (int i = 0; i < keyArray.Length; i++)
            {
                Destroy(_transportCarCache[keyArray[i]]);
            }
            _transportCarCache.Clear();
            GamePool.Instance.ClearTransportCarModel();
        }

        /// <summary>
        /// 预加载运送车模型
        /// </summary>
        /// <param name="modelId">Model identifier.</param>
        public void PreloadTransportCarModel(int modelId, System.Action<int> onLoadBack = null)
        {
            if (_transportCarCache.ContainsKey(modelId))
            {
                if (onLoadBack != null)
                    onLoadBack(modelId);
            }
            else
            {
                StartCoroutine(LoadTransportCarModel(modelId, onLoadBack));
            }
        }

        private IEnumerator LoadTransportCarModel(int modelId, System.Action<int> onLoadBack)
        {
            // Resources TransportCar/<id> first, then the bundle transportCar/<id>.data. The
            // bundle prefab must carry a TransportCar component to be cached.
            TransportCar car = LoadResource<TransportCar>("TransportCar/" + modelId, false);
            if (car == null)
            {
                AssetBundleLoadAssetOperation request = LoadTransportCarAsync(modelId);

                if (request == null)
                {
                    if (onLoadBack != null)
                        onLoadBack(modelId);
                    yield break;
                }
                else
                {
                    yield return StartCoroutine(request);

                    if (request.IsDone())
                    {
                        GameObject go = request.GetAsset<GameObject>();
                        car = go != null ? go.GetComponent<TransportCar>() : null;
                        if (car != null)
                        {
                            AddTransportCarModelCache(modelId, car);
                        }
                        else
                        {
                            Debug.LogError("server not contains transportCar: " + modelId);
                        }

                        // The unload name uses the same camel-case transportCar/ prefix as
                        // LoadTransportCarAsync.
                        AssetBundleManager.UnloadAssetBundle("transportCar/" + modelId + ".data", false);
                    }
                }
            }
            else
            {
                AddTransportCarModelCache(modelId, car);
            }

            if (onLoadBack != null)
                onLoadBack(modelId);
            yield break;
        }

        public AssetBundleLoadAssetOperation LoadTransportCarAsync(int transportCarId)
        {
            return AssetBundleManager.LoadAssetAsync("transportCar/" + transportCarId + ".data", transportCarId.ToString(), typeof(GameObject));
        }

        /// <summary>
        /// 获取宝箱模型
        /// </summary>
        /// <returns>The treasure box model.</returns>
        /// <param name="modelId">Model identifier.</param>
        public TreasureBox GetTreasureBoxModel(int modelId)
        {
            // Same pattern as transport cars: the result is null and a background preload starts
            // when the id is not yet cached.
            TreasureBox modelTransform = GamePool.Instance.GetTreasureBoxModel(modelId);
            if (modelTransform == null)
            {
                if (_treasureBoxCache.ContainsKey(modelId))
                {
                    modelTransform = Instantiate(_treasureBoxCache[modelId]) as TreasureBox;
                }
                else
                {
                    PreloadTreasureBoxModel(modelId);
                }
            }
            return modelTransform;
        }

        public void AddTreasureBoxModelCache(int modelId, TreasureBox model)
        {
            if (_treasureBoxCache.ContainsKey(modelId))
            {
                _treasureBoxCache[modelId] = model;
            }
            else
            {
                _treasureBoxCache.Add(modelId, model);
            }
        }

        public void RemoveTreasureBoxModel(int modelId)
        {
            if (_treasureBoxCache.ContainsKey(modelId))
            {
                Destroy(_treasureBoxCache[modelId].gameObject);
                _treasureBoxCache.Remove(modelId);
            }
        }

        public void ClearTreasureBoxModelCache()
        {
            // Destroys the cached box prefabs, clears the dictionary, then clears GamePool's
            // treasure box entries. ClearResource does not call this.
            int[] keyArray = new int[_treasureBoxCache.Count];
            _treasureBoxCache.Keys.CopyTo(keyArray, 0);
            for (int i = 0; i < keyArray.Length; i++)
            {
                Destroy(_treasureBoxCache[keyArray[i]]);
            }
            _treasureBoxCache.Clear();
            GamePool.Instance.ClearTreasureBoxModel();
        }

        /// <summary>
        /// 预加载宝箱模型
        /// </summary>
        /// <param name="modelId">Model identifier.</param>
        public void PreloadTreasureBoxModel(int modelId, System.Action<int> onLoadBack = null)
        {
            if (_treasureBoxCache.ContainsKey(modelId))
            {
                if (onLoadBack != null)
                    onLoadBack(modelId);
            }
            else
            {
                StartCoroutine(LoadTreasureBoxModel(modelId, onLoadBack));
            }
        }

        private IEnumerator LoadTreasureBoxModel(int modelId, System.Action<int> onLoadBack)
        {
            // Resources TreasureBox/<id> first, the bundle treasureBox/<id>.data second.
            TreasureBox box = LoadResource<TreasureBox>("TreasureBox/" + modelId, false);
            if (box == null)
            {
                AssetBundleLoadAssetOperation request = LoadTreasureBoxAsync(modelId);

                if (request == null)
                {
                    if (onLoadBack != null)
                        onLoadBack(modelId);
                    yield break;
                }
                else
                {
                    yield return StartCoroutine(request);

                    if (request.IsDone())
                    {
                        GameObject go = request.GetAsset<GameObject>();
                        // A missing prefab and a prefab without a TreasureBox component both leave
                        // box null and lead to the error log.
                        box = go != null ? go.GetComponent<TreasureBox>() : null;
                        if (box != null)
                        {
                            AddTreasureBoxModelCache(modelId, box);
                        }
                        else
                        {
                            Debug.LogError("server not contains treasureBox: " + modelId);
                        }

                        AssetBundleManager.UnloadAssetBundle("treasureBox/" + modelId + ".data", false);
                    }
                }
            }
            else
            {
                AddTreasureBoxModelCache(modelId, box);
            }

            // The callback fires whether or not a box was cached.
            if (onLoadBack != null)
                onLoadBack(modelId);
            yield break;
        }

        public AssetBundleLoadAssetOperation LoadTreasureBoxAsync(int treasureBoxId)
        {
            // Box 4 reads asset "4" from bundle "treasureBox/4.data".
            return AssetBundleManager.LoadAssetAsync("treasureBox/" + treasureBoxId + ".data", treasureBoxId.ToString(), typeof(GameObject));
        }
    }
}
