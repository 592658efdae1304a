using System.Collections.Generic;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Tutorial
{
    /// <summary>
    /// 挂在主界面的功能按钮上，登记按钮图标的位置，功能解锁提示飞向这里
    /// </summary>
    public class UnlockChecker : MonoBehaviour
    {
        /// <summary>
        /// 功能种类 -> 对应按钮图标
        /// </summary>
        public static readonly Dictionary<UnlockCheckType, GameObject> UnLockImagesPos = new Dictionary<UnlockCheckType, GameObject>();

        public UnlockCheckType CheckType;

        private void OnEnable()
        {
            UnLockImagesPos[CheckType] = gameObject;
        }

        private void OnDestroy()
        {
            GameObject image;
            if (UnLockImagesPos.TryGetValue(CheckType, out image) && image == gameObject)
            {
                UnLockImagesPos.Remove(CheckType);
            }
        }
    }
}
