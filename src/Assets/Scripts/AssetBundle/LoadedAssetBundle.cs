/*
 * Pairs a loaded Unity asset bundle with the number of requests still holding it; the count starts
 * at one.
 */
namespace Assets.Scripts.AssetBundle
{
    /// <summary>
    /// 已载入的资源包及其引用计数
    /// </summary>
    public class LoadedAssetBundle
    {
        public UnityEngine.AssetBundle m_AssetBundle;
        public int m_ReferencedCount;

        public LoadedAssetBundle(UnityEngine.AssetBundle assetBundle)
        {
            m_AssetBundle = assetBundle;
            m_ReferencedCount = 1;
        }
    }
}
