/*
 * Holds the drop-table index that BaseEnemy.Init sets and, when the enemy dies, asks DropManager
 * for items to place at this transform.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;

namespace Assets.Scripts.Core.Enemy
{
    public class EnemyDrop : CacheTransformMonoBehaviour
    {
        private int _dropIndex;

        public void SetIndex(int index)
        {
            _dropIndex = index;
        }

        // 掉落物品
        public void DropItem()
        {
            // Drops happen only in LevelNormal mode, and a null list from GetDropItems means
            // nothing drops.
            if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal))
            {
                List<BaseItem> dropItems = MonoBehaviourSingleton<DropManager>.Instance.GetDropItems(_dropIndex);
                if (dropItems != null)
                {
                    MonoBehaviourSingleton<DropManager>.Instance.DropItemAtPos(dropItems, CacheTransform.position);
                }
            }
        }
    }
}
