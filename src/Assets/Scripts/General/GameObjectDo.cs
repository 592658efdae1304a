/*
 * Clones a prefab under a parent, keeping the prefab's local position, rotation and scale, and
 * copies its name.
 */
using UnityEngine;

namespace Assets.Scripts.General
{
    /// <summary>
    /// GameObject常用操作
    /// </summary>
    public static class GameObjectDo
    {
        /// <summary>
        /// 复制一个物体挂到parent下，保持预设的本地坐标、旋转与缩放
        /// </summary>
        public static GameObject Clone(GameObject prefab, Transform parent)
        {
            GameObject clone = Object.Instantiate(prefab, parent, false);
            // Instantiate adds a "(Clone)" suffix to the copy's name, and this line puts back the
            // prefab's plain name.
            clone.name = prefab.name;
            return clone;
        }
    }
}
