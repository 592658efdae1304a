/*
 * Keeps one instantiated map in the scene and replaces it when a different map id is requested.
 * PreloadMap fetches the next map prefab early, from Resources or else an asset bundle, and
 * ChangeMap instantiates that prefab or, if none is waiting, the default map. After each change,
 * virtual players are shown only in the normal level mode, and OnMapChanged is raised.
 */
using System;
using System.Collections;
using Assets.Scripts.AssetBundle;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Core.Manager
{
    public class MapManager : MonoBehaviourSingleton<MapManager>
    {
        private GameObject _currentMapGameObject;
        private GameObject _nextMapGameObject;
        /// <summary>
        /// -1 means no map is instantiated.
        /// </summary>
        private int _currentMapId = -1;
        [SerializeField]
        private int _defaultMapId = 5001;

        public event Action OnMapChanged;

        /// <summary>
        /// The same id keeps the current map, but still refreshes the virtual players and raises
        /// the event.
        /// </summary>
        public void ChangeMap(int mapId)
        {
            if (_currentMapId == -1)
            {
                LoadMap(mapId);
            }
            else if (mapId != _currentMapId)
            {
                DestroyMap(_currentMapGameObject);
                LoadMap(mapId);
            }

            if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal))
            {
                MonoBehaviourSingleton<PkManager>.Instance.ReShowVirtualPlayer();
            }
            else
            {
                MonoBehaviourSingleton<PkManager>.Instance.HideVirtualPlayer();
            }

            if (OnMapChanged != null)
            {
                OnMapChanged();
            }
        }

        /// <summary>
        /// With no preloaded prefab, pending CheckMap coroutines are stopped so a late preload
        /// cannot replace the prefab, and the default map is used. LoadDefaultMap then overwrites
        /// _currentMapId, so ChangeMap(7) without a preload records 5001. Clearing
        /// _nextMapGameObject means each preload is used for one change only.
        /// </summary>
        private void LoadMap(int mapId)
        {
            _currentMapId = mapId;
            if (_nextMapGameObject == null)
            {
                StopAllCoroutines();
                _nextMapGameObject = LoadDefaultMap();
            }
            _currentMapGameObject = Instantiate(_nextMapGameObject);
            _nextMapGameObject = null;
        }

        private void DestroyMap(GameObject mapGameObject)
        {
            _currentMapId = -1;
            Destroy(mapGameObject);
        }

        private GameObject LoadDefaultMap()
        {
            _currentMapId = _defaultMapId;
            return MonoBehaviourSingleton<ResourcesManager>.Instance.Load<GameObject>("Map/" + _defaultMapId);
        }

        public void PreloadMap(int mapId)
        {
            StartCoroutine(CheckMap(mapId));
        }

        /// <summary>
        /// Tries the Resources path first and falls back to the asynchronous bundle load. A bundle
        /// without the map gives the default map, which also sets _currentMapId while only
        /// preloading.
        /// </summary>
        private IEnumerator CheckMap(int mapId)
        {
            _nextMapGameObject = MonoBehaviourSingleton<ResourcesManager>.Instance.Load<GameObject>("Map/" + mapId);
            if (_nextMapGameObject == null)
            {
                var asset = MonoBehaviourSingleton<ResourcesManager>.Instance.LoadMapAsync(mapId);
                if (asset == null)
                    yield break;
                yield return StartCoroutine(asset);
                if (asset.IsDone())
                {
                    var map = asset.GetAsset<GameObject>();
                    if (map == null)
                    {
                        _nextMapGameObject = LoadDefaultMap(); // fallback to default map
                        Debug.LogError("server not contains map: " + mapId);
                    }
                    else
                    {
                        _nextMapGameObject = map;
                    }
                    AssetBundleManager.UnloadAssetBundle("map/" + mapId + ".data", false);
                }
            }
        }
    }
}
