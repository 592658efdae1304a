/*
 * Shows one trump model under this transform and bobs it up and down. SetTrump(int) first asks
 * TrumpManager for a pooled or cached instance. On a miss it starts the LoadTrump coroutine, which
 * tries a resource and then an asset bundle, caches the loaded prefab in TrumpManager and attaches
 * a copy. _lastTrumpId, _isInit and _isLoading are shared by the synchronous path and the
 * coroutine, so the coroutine is stopped whenever another model takes over. ClearChild hands the
 * current model back to GamePool under its id, which is where GetTrump later finds it.
 */
using System.Collections;
using Assets.Scripts.AssetBundle;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI.PopUp.PlayerTitle;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.Trump
{
    public class TrumpHub : CacheMonoBehaviour
    {
        /// <summary>
        /// When false, SetMove only kills the tween and the model stays at its rest position.
        /// </summary>
        [SerializeField]
        private bool IsAnimator = true;

        /// <summary>
        /// Height of the bob above the rest position, in local units.
        /// </summary>
        [SerializeField]
        private float OffsetY = 35;

        /// <summary>
        /// Id of the model shown or being loaded. 0 means none, and ClearChild resets it to 0 when
        /// it pools a model.
        /// </summary>
        private int _lastTrumpId;
        private bool _isInit;
        private bool _isLoading;
        private Transform _trumpTransform;

        /// <summary>
        /// Rest local Y, captured before any tween moves the transform so the bob always starts
        /// from the same base.
        /// </summary>
        private float _localPositionY;
        private Tweener _moveTween;

        public void SetTrump(int trumpId)
        {
            // The base is read only before the first model and while no tween runs. Reading it
            // during a tween would bake the offset into the base.
            if (!_isInit && _moveTween == null)
            {
                _localPositionY = CacheTransform.GetLocalY();
            }
            if (trumpId > 0)
            {
                if (_lastTrumpId != trumpId)
                {
                    // The old model is pooled before the new one is requested, so the old instance
                    // isn't lost.
                    ClearChild();
                    Transform trump = MonoBehaviourSingleton<TrumpManager>.Instance.GetTrump(trumpId);
                    if (trump != null)
                    {
                        if (_isLoading)
                        {
                            // A model is already available, so a load still running must be
                            // stopped before it can attach over this one.
                            StopAllCoroutines();
                        }
                        SetTrump(trump);
                        _isInit = true;
                        _isLoading = false;
                        _lastTrumpId = trumpId;
                    }
                    else if (_lastTrumpId == trumpId)
                    {
                        if (_isInit)
                        {
                            _isInit = false;
                            StartLoad();
                        }
                        else if (_isLoading)
                        {
                            SetDefaultTrump();
                        }
                        else
                        {
                            StartLoad();
                        }
                    }
                    else
                    {
                        // The id is recorded first because StartLoad passes _lastTrumpId to the
                        // coroutine.
                        _lastTrumpId = trumpId;
                        if (_isInit)
                        {
                            _isInit = false;
                        }
                        else if (_isLoading)
                        {
                            // Only one load runs at a time, so the earlier one is stopped before
                            // this one starts.
                            StopAllCoroutines();
                        }
                        StartLoad();
                    }
                }
                // Restarts the bob even when the id didn't change.
                SetMove();
            }
            else if (trumpId == 0)
            {
                // Id 0 hides the model and cancels a pending load. Negative ids change nothing.
                ClearChild();
                if (_isLoading)
                {
                    StopAllCoroutines();
                    _isLoading = false;
                    _lastTrumpId = 0;
                }
            }
        }

        private void SetMove()
        {
            // KillMove puts the transform back at rest, so the new tween runs from the base.
            // Example: base 10 and OffsetY 35 give a yoyo between 10 and 45, 2.5 s each way,
            // looping forever.
            KillMove();
            if (IsAnimator)
            {
                _moveTween = CacheTransform.DOLocalMoveY(_localPositionY + OffsetY, 2.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            }
        }

        private void KillMove()
        {
            // Restoring the rest Y keeps the next tween, or the next base capture, from starting
            // at an offset height.
            if (_moveTween != null)
            {
                _moveTween.Kill();
                _moveTween = null;
                CacheTransform.SetLocalY(_localPositionY);
            }
        }

        private void StartLoad()
        {
            // Unity cannot start a coroutine on an inactive object, so the load is skipped and no
            // flags change.
            if (gameObject.activeInHierarchy)
                StartCoroutine(LoadTrump(_lastTrumpId));
        }


        private IEnumerator LoadTrump(int trumpId)
        {
            _isLoading = true;
            // The resource path is tried first. Only a null result falls through to the asset
            // bundle.
            Transform trumpTransform = MonoBehaviourSingleton<ResourcesManager>.Instance.LoadResource<Transform>("TrumpEffect/" + trumpId, false);
            if (trumpTransform == null)
            {
                SetDefaultTrump();
                AssetBundleLoadAssetOperation asset = MonoBehaviourSingleton<ResourcesManager>.Instance.LoadTrumpAsync(trumpId);
                // No load operation could be made, so the state is closed as finished with no
                // model attached.
                if (asset == null)
                {
                    _isLoading = false;
                    _isInit = true;
                    yield break;
                }
                // Waits for the bundle load by running the operation as a nested coroutine.
                yield return StartCoroutine(asset);
                if (asset.IsDone())
                {
                    _isInit = true;
                    GameObject go = asset.GetAsset<GameObject>();
                    if (go != null)
                    {
                        trumpTransform = go.transform;
                        MonoBehaviourSingleton<TrumpManager>.Instance.AddTrumpCache(trumpId, trumpTransform);
                        SetTrump(Instantiate(trumpTransform));
                        _lastTrumpId = trumpId;
                    }
                    else
                    {
                        // Reset so that a later SetTrump with this id tries again.
                        _lastTrumpId = 0;
                        Debug.LogError("server not contains trump: " + trumpId);
                    }
                    yield return null;
                    // The bundle is unloaded one frame after the prefab has been cached and
                    // instantiated.
                    AssetBundleManager.UnloadAssetBundle("trump/" + trumpId + ".data");
                }
            }
            else
            {
                _isInit = true;
                MonoBehaviourSingleton<TrumpManager>.Instance.AddTrumpCache(trumpId, trumpTransform);
                SetTrump(Instantiate(trumpTransform));
                _lastTrumpId = trumpId;
            }
            _isLoading = false;
        }

        private void SetDefaultTrump()
        {

        }

        /// <summary>
        /// Hands the attached model to GamePool keyed by its id. Without an id, the first child is
        /// destroyed instead. The tween is always killed, which restores the rest Y.
        /// </summary>
        public void ClearChild()
        {
            if (_trumpTransform != null)
            {
                if (_lastTrumpId > 0)
                {
                    MonoBehaviourSingleton<GamePool>.Instance.AddTrumpModel(_lastTrumpId, _trumpTransform);
                    _trumpTransform = null;
                    _lastTrumpId = 0;
                }
                else
                {
                    Destroy(CacheTransform.GetChild(0).gameObject);
                }
            }
            KillMove();
        }

        private void SetTrump(Transform trumpTransform)
        {
            _trumpTransform = trumpTransform;
            // Parents the model without keeping its world position. Local position and rotation
            // are then zeroed and scale set to one, so every model sits at the hub origin.
            trumpTransform.SetParent(CacheTransform, false);
            trumpTransform.localEulerAngles = trumpTransform.localPosition = GameConst.Vector3Zero;
            trumpTransform.localScale = GameConst.Vector3One;
            // Every object in the model's hierarchy takes this hub's layer.
            SetLayerRecursively(trumpTransform, CacheGameObject.layer);
            // Every TitleMask now under the hub, including those in the new model, gets ResetClip.
            ResetClip();
        }

        private void SetLayerRecursively(Transform trans, int layer)
        {
            trans.gameObject.layer = layer;
            for (int i = 0; i < trans.childCount; i++)
            {
                SetLayerRecursively(trans.GetChild(i), layer);
            }
        }

        protected void OnDestroy()
        {
            // Stops a pending LoadTrump when the hub is destroyed.
            StopAllCoroutines();
        }

        public void ResetClip()
        {
            TitleMask[] titleMasks = GetComponentsInChildren<TitleMask>();
            for (int i = 0; i < titleMasks.Length; i++)
            {
                titleMasks[i].ResetClip();
            }
        }

    }
}
