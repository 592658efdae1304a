/*
 * Places one title model as a child of this object. SetTitle turns a title id into an image id,
 * either from the config or from a level-based pre-title. It uses a model from TitleManager when
 * one is ready; otherwise it starts a coroutine that loads from Resources first, then from an
 * asset bundle, and caches the prefab. _lastTitleId, _isInit and _isLoading track what is shown or
 * still loading. ClearChild returns the shown model to GamePool. Placing a model resets its
 * transform and layer and re-applies scroll clipping through any TitleMask children.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.AssetBundle;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.PlayerTitle
{
    public class TitleHub : CacheMonoBehaviour
    {
        /// <summary>
        /// Image id that is shown or being loaded, with 0 meaning none; ClearChild uses a value
        /// above 0 to decide whether to pool the model or destroy it.
        /// </summary>
        private int _lastTitleId;
        /// <summary>
        /// Set once a cached model has been placed or a load attempt has finished.
        /// </summary>
        private bool _isInit;
        /// <summary>
        /// True while the LoadTitle coroutine runs.
        /// </summary>
        private bool _isLoading;
        private Transform _titleTransform;

        /// <summary>
        /// 设置称号，titleId <= 0 时按等级 level 取前置称号，结果为 0 时清空显示的内容。
        /// </summary>
        /// <param name="titleId"></param>
        /// <param name="level"></param>
        public void SetTitle(int titleId, int level = -1)
        {
            // Example: titleId 0 with level 15 picks the pre-title whose range holds 15. With the
            // default level of -1 the result is 0, which clears the display.
            if (titleId <= 0)
            {
                titleId = GetPreTittleId(level);
            }
            else
            {
                // Positive ids map to the config's TitleImage, which is the id used for caching,
                // loading and pooling from here on.
                titleId = ItemTitleConfig.Get(titleId).TitleImage;
            }
            if (titleId > 0)
            {
                // Asking again for the image already shown does nothing.
                if (_lastTitleId != titleId)
                {
                    ClearChild();
                    // A model ready in TitleManager is placed at once, and any running load is
                    // stopped first.
                    var titleTransform = TitleManager.Instance.GetTitle(titleId);
                    if (titleTransform != null)
                    {
                        if (_isLoading)
                        {
                            StopAllCoroutines();
                        }
                        SetTitle(titleTransform);
                        _isInit = true;
                        _isLoading = false;
                        _lastTitleId = titleId;
                    }
                    else if (_lastTitleId == titleId)
                    {
                        if (_isInit)
                        {
                            _isInit = false;
                            StartLoad();
                        }
                        else if (_isLoading)
                        {
                            SetDefaultTitle();
                        }
                        else
                        {
                            StartLoad();
                        }
                    }
                    else
                    {
                        // The id is recorded before StartLoad because StartLoad loads
                        // _lastTitleId.
                        _lastTitleId = titleId;
                        if (_isInit)
                        {
                            _isInit = false;
                        }
                        else if (_isLoading)
                        {
                            // Stops the earlier load so its title cannot be placed after this
                            // newer request.
                            StopAllCoroutines();
                        }

                        StartLoad();
                    }
                }
            }
            else if (titleId == 0)
            {
                // A result of 0 removes the shown model and cancels a pending load.
                ClearChild();
                if (_isLoading)
                {
                    StopAllCoroutines();
                    _isLoading = false;
                    _lastTitleId = 0;
                }
            }
        }

        private int GetPreTittleId(int lv) {
            if (lv > 0) {
                Dictionary<int, PreTitleConfig> dic = PreTitleConfig.GetDictionary();
                foreach (var item in dic) {
                    // StartLv is inclusive and EndLv exclusive; the first entry that matches, in
                    // dictionary order, wins.
                    if (lv >= item.Value.StartLv && lv < item.Value.EndLv) {
                        return item.Value.Model;
                    }
                }
            }
            return 0;
        }

        

        private void StartLoad()
        {
            // Unity does not run coroutines on an inactive object, so no load starts while the hub
            // is hidden.
            if (this.gameObject.activeInHierarchy)
                StartCoroutine(LoadTitle(_lastTitleId));
        }

        private IEnumerator LoadTitle(int titleId)
        {
            _isLoading = true;
            // Tries the Resources path "Title/{id}" synchronously before falling back to the asset
            // bundle.
            var titleTransform = ResourcesManager.Instance.LoadResource<Transform>("Title/" + titleId, false);
            if (titleTransform == null)
            {
                SetDefaultTitle();

                // A null operation ends the load with nothing placed and the flags reset to idle.
                AssetBundleLoadAssetOperation assetLoad = ResourcesManager.Instance.LoadTitleAsync(titleId);
                if (assetLoad == null)
                {
                    _isLoading = false;
                    _isInit = true;
                    yield break;
                }
                yield return StartCoroutine(assetLoad);
                if (assetLoad.IsDone())
                {
                    _isInit = true;
                    var go = assetLoad.GetAsset<GameObject>();
                    if (go != null)
                    {
                        titleTransform = go.transform;
                        // The prefab is cached so later SetTitle calls for this image get a model
                        // from TitleManager instead of loading again.
                        TitleManager.Instance.AddTitleCache(titleId, titleTransform);
                        SetTitle(Instantiate(titleTransform));
                        _lastTitleId = titleId;
                    }
                    else
                    {
                        // A missing asset leaves _lastTitleId at 0, so nothing counts as shown.
                        _lastTitleId = 0;
                        Debug.LogError("server not contains title: " + titleId);
                    }
                    // Waits one frame before unloading the title's bundle.
                    yield return null;
                    AssetBundleManager.UnloadAssetBundle("title/" + titleId + ".data", false);
                }
            }
            else
            {
                _isInit = true;
                TitleManager.Instance.AddTitleCache(titleId, titleTransform);
                SetTitle(Instantiate(titleTransform));
                _lastTitleId = titleId;
            }

            _isLoading = false;
        }

        private void SetDefaultTitle()
        {
        }

        /// <summary>
        /// A model with a positive image id goes back to GamePool under that id; otherwise the
        /// first child is destroyed.
        /// </summary>
        public void ClearChild()
        {
            if (_titleTransform != null)
            {
                if (_lastTitleId > 0)
                {
                    GamePool.Instance.AddTitleModel(_lastTitleId, _titleTransform);
                    _titleTransform = null;
                    _lastTitleId = 0;
                }
                else
                {
                    Destroy(CacheTransform.GetChild(0).gameObject);
                }
            }
        }

        /// <summary>
        /// Destroys the first child and resets the id without pooling the model.
        /// </summary>
        public void ClearTitle()
        {
            if (_titleTransform != null)
            {
                Destroy(CacheTransform.GetChild(0).gameObject);
                _lastTitleId = 0;
            }
        }

        private void SetTitle(Transform titleTransform)
        {
            _titleTransform = titleTransform;
            titleTransform.SetParent(CacheTransform, false);
            // Zeroes the local position and rotation so the model sits at the hub's origin
            // whatever the prefab stored.
            titleTransform.localEulerAngles = titleTransform.localPosition = GameConst.Vector3Zero;
            titleTransform.localScale = GameConst.Vector3One;
            // The layer is copied to every descendant so the whole model renders on the hub's
            // layer.
            SetLayerRecursively(titleTransform, CacheGameObject.layer);

            // Runs after parenting so each TitleMask can find the enclosing ScrollRect.
            ResetClip();
        }

        private void SetLayerRecursively(Transform trans, int layer)
        {
            trans.gameObject.layer = layer;
            for (var i = 0; i < trans.childCount; i++)
            {
                SetLayerRecursively(trans.GetChild(i), layer);
            }
        }

        protected void OnDestroy()
        {
            // Stops any pending load so it cannot act on a destroyed hub.
            StopAllCoroutines();
        }

        public void ResetClip()
        {
            var masks = GetComponentsInChildren<TitleMask>();
            for (var i = 0; i < masks.Length; i++)
            {
                masks[i].ResetClip();
            }
        }
    }
}
