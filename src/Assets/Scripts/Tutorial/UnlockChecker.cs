/*
 * Hides a main-screen feature button until the player's level reaches the show level in
 * SysOpenLvConfig. It rechecks on every level-change event. While enabled, it records the button
 * in a static map keyed by feature type.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Tutorial
{
    /// <summary>
    /// 挂在主界面的功能按钮上：玩家等级达到功能的显示等级(SysOpenLv.ShowLv)前隐藏按钮；
    /// 登记按钮图标的位置，功能解锁提示飞向这里
    /// </summary>
    public class UnlockChecker : MonoBehaviour
    {
        /// <summary>
        /// 功能种类 -> 对应按钮图标
        /// </summary>
        public static readonly Dictionary<UnlockCheckType, GameObject> UnLockImagesPos = new Dictionary<UnlockCheckType, GameObject>();

        /// <summary>
        /// Cast to int as the SysOpenLvConfig id, so its numeric value must match a config entry.
        /// </summary>
        public UnlockCheckType CheckType;

        private PlayerServerData _playerData;

        private void Awake()
        {
            _playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
            // Subscribed in Awake rather than OnEnable, so a hidden button still reacts to
            // level-ups and can reappear.
            _playerData.OnPlayerLevelChanged += CheckShow;
            CheckShow();
        }

        private void CheckShow()
        {
            // Reactivating the object runs OnEnable, which registers the button.
            gameObject.SetActive(_playerData.PlayerLevel >= SysOpenLvConfig.Get((int)CheckType).ShowLv);
        }

        private void OnEnable()
        {
            // A later enabled button with the same type overwrites this entry.
            UnLockImagesPos[CheckType] = gameObject;
        }

        private void OnDestroy()
        {
            if (_playerData != null)
            {
                _playerData.OnPlayerLevelChanged -= CheckShow;
            }
            GameObject image;
            // Removes the entry only while it still points at this object, so a newer button of
            // the same type stays registered.
            if (UnLockImagesPos.TryGetValue(CheckType, out image) && image == gameObject)
            {
                UnLockImagesPos.Remove(CheckType);
            }
        }
    }
}
