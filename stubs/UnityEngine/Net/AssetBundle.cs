// Stand-in for UnityEngine's AssetBundle, AssetBundleRequest and AssetBundleCreateRequest (Unity engine): no real
// bundles exist, so a bundle's assets are the same blank placeholders that Resources.Load gives.
using System;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private AssetBundle(string name) { this.name = name; }

        public static AssetBundle LoadFromFile(string path) { return new AssetBundle(Path.GetFileName(path)); }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path), isDone = true };
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            if (m_Destroyed) throw new InvalidOperationException("AssetBundle " + this.name + " was unloaded");
            return Resources.Load(name, type);
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            return new AssetBundleRequest { asset = LoadAsset(name, type), isDone = true };
        }

        /// <summary>
        /// The unloadAllLoadedObjects argument is ignored in this stub, which only blocks later
        /// loads; in Unity, passing true also destroys the objects already loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
