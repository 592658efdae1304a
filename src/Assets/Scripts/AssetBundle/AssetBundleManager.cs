/*
 * Keeps a static registry of asset bundles. They are fetched with WWW from BaseDownloadingURL and
 * written under the persistent data path, so later runs load them from disk. LoadAssetAsync
 * registers a request and returns an operation that polls GetLoadedAssetBundle. That poll finishes
 * a completed download by caching the bytes, loading the bundle and moving the pending reference
 * count onto it. A name sits in at most one of the loaded and downloading tables, and a failure
 * message stays until the bundle is requested again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.AssetBundle
{
    /// <summary>
    /// 资源包：从资源服(BaseDownloadingURL)下载，存到本地缓存目录后载入；按引用计数卸载
    /// </summary>
    public static class AssetBundleManager
    {
        public static string BaseDownloadingURL = string.Empty;

        public static Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
        private static readonly Dictionary<string, WWW> DownloadingWWWs = new Dictionary<string, WWW>();
        private static readonly Dictionary<string, string> DownloadingErrors = new Dictionary<string, string>();
        /// <summary>
        /// Counts the requests for each bundle while its download runs. The count is handed to the
        /// bundle's reference count when it loads, and dropped if the download fails.
        /// </summary>
        private static readonly Dictionary<string, int> DownloadingReferences = new Dictionary<string, int>();

        private static string CachePath
        {
            get { return Path.Combine(Application.persistentDataPath, Utility.AssetBundlesOutputPath); }
        }

        /// <summary>
        /// 设置资源包所在的资源服目录
        /// </summary>
        public static void SetSourceAssetBundleURL(string url)
        {
            // Example: "cdn/bundles" becomes "cdn/bundles/", so bundle names can be appended
            // directly.
            BaseDownloadingURL = url.EndsWith("/") ? url : url + "/";
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            LoadAssetBundle(assetBundleName);
            return new AssetBundleLoadAssetOperation(assetBundleName, assetName, type);
        }

        /// <summary>
        /// Adds one reference for the name, checking in this order: already loaded, already
        /// downloading, cached on disk, then a new download. Example: two calls before a download
        /// ends leave a pending count of 2.
        /// </summary>
        private static void LoadAssetBundle(string assetBundleName)
        {
            LoadedAssetBundle bundle;
            if (m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle))
            {
                bundle.m_ReferencedCount++;
                return;
            }
            if (DownloadingWWWs.ContainsKey(assetBundleName))
            {
                DownloadingReferences[assetBundleName]++;
                return;
            }
            // Clearing the old failure first means a new request retries the download instead of
            // reporting the stale error.
            DownloadingErrors.Remove(assetBundleName);
            var cacheFile = Path.Combine(CachePath, assetBundleName);
            if (File.Exists(cacheFile))
            {
                // A cached file is loaded synchronously, and the new entry starts with the one
                // reference set by its constructor.
                m_LoadedAssetBundles.Add(assetBundleName, new LoadedAssetBundle(UnityEngine.AssetBundle.LoadFromFile(cacheFile)));
                return;
            }
            DownloadingWWWs.Add(assetBundleName, new WWW(BaseDownloadingURL + assetBundleName));
            DownloadingReferences[assetBundleName] = 1;
        }

        /// <summary>
        /// 已载入的资源包；下载完成时存入缓存并载入。下载失败时 error 给出原因。
        /// </summary>
        public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
        {
            error = null;
            LoadedAssetBundle bundle;
            if (m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle))
            {
                return bundle;
            }
            // A failed bundle keeps returning its error on every poll until LoadAssetBundle is
            // called for it again.
            if (DownloadingErrors.TryGetValue(assetBundleName, out error))
            {
                return null;
            }
            WWW download;
            // Returning null with no error means the download is still in progress, which keeps
            // the operation polling.
            if (!DownloadingWWWs.TryGetValue(assetBundleName, out download) || !download.isDone)
            {
                return null;
            }
            DownloadingWWWs.Remove(assetBundleName);
            var references = DownloadingReferences[assetBundleName];
            DownloadingReferences.Remove(assetBundleName);
            if (!string.IsNullOrEmpty(download.error))
            {
                error = download.error;
                DownloadingErrors[assetBundleName] = error;
                download.Dispose();
                return null;
            }
            var cacheFile = Path.Combine(CachePath, assetBundleName);
            Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
            File.WriteAllBytes(cacheFile, download.bytes);
            download.Dispose();
            bundle = new LoadedAssetBundle(UnityEngine.AssetBundle.LoadFromFile(cacheFile));
            // Replaces the constructor's count of 1 with the number of requests made during the
            // download.
            bundle.m_ReferencedCount = references;
            m_LoadedAssetBundles.Add(assetBundleName, bundle);
            return bundle;
        }

        public static void UnloadAssetBundle(string assetBundleName, bool unloadAllLoadedObjects = false)
        {
            LoadedAssetBundle bundle;
            if (!m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle))
            {
                return;
            }
            // Example: a count of 2 drops to 1 and the bundle stays. A count of 1 drops to 0,
            // which unloads the bundle and removes it from the table.
            if (--bundle.m_ReferencedCount <= 0)
            {
                bundle.m_AssetBundle.Unload(unloadAllLoadedObjects);
                m_LoadedAssetBundles.Remove(assetBundleName);
            }
        }
    }
}
