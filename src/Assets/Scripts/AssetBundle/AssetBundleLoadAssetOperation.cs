/*
 * Wraps one asset request as a coroutine enumerator. Yielding it makes Unity call MoveNext each
 * frame, and each call polls AssetBundleManager.GetLoadedAssetBundle until the bundle is loaded or
 * has failed. Once finished, IsDone, Error and GetAsset report the result. The manager must
 * already have been asked to load the bundle, which LoadAssetAsync does before building this.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.AssetBundle
{
    /// <summary>
    /// 从资源包异步取一个资源：在协程里 yield 它，完成后 GetAsset 取得资源
    /// </summary>
    public class AssetBundleLoadAssetOperation : IEnumerator
    {
        private readonly string _bundleName;
        private readonly string _assetName;
        private readonly Type _type;
        private Object _asset;
        private string _error;
        private bool _isDone;

        public AssetBundleLoadAssetOperation(string bundleName, string assetName, Type type)
        {
            _bundleName = bundleName;
            _assetName = assetName;
            _type = type;
            // Polling once here lets a bundle that is already loaded finish before the first
            // yield, so the coroutine need not wait a frame.
            Update();
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            Update();
            // Returning true while unfinished keeps the coroutine suspended. Because Current is
            // null, Unity resumes it on the next frame and polls again.
            return !_isDone;
        }

        public void Reset()
        {
        }

        private void Update()
        {
            if (_isDone)
            {
                return;
            }
            string error;
            var bundle = AssetBundleManager.GetLoadedAssetBundle(_bundleName, out error);
            if (bundle != null)
            {
                _asset = bundle.m_AssetBundle.LoadAsset(_assetName, _type);
                // A bundle that lacks the named asset of the requested type still counts as done,
                // with the error set and no asset.
                if (_asset == null)
                {
                    _error = "asset " + _assetName + " not in " + _bundleName;
                }
                _isDone = true;
            }
            else if (error != null)
            {
                _error = error;
                _isDone = true;
            }
        }

        public bool IsDone()
        {
            return _isDone;
        }

        public string Error()
        {
            return _error;
        }

        public T GetAsset<T>() where T : Object
        {
            return _asset as T;
        }
    }
}
