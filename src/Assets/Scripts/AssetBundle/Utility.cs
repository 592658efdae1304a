/*
 * Supplies the folder name used for the local bundle cache and a per-platform folder name.
 */
using UnityEngine;

namespace Assets.Scripts.AssetBundle
{
    public static class Utility
    {
        public const string AssetBundlesOutputPath = "AssetBundles";

        /// <summary>
        /// 资源服上按平台分的目录名
        /// </summary>
        public static string GetPlatformName()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.LinuxPlayer:
                    return "Linux";
                default:
                    // Other platforms use the enum name itself; for example, WindowsPlayer gives
                    // "WindowsPlayer".
                    return Application.platform.ToString();
            }
        }
    }
}
