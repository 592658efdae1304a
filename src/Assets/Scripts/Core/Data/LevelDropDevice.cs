/*
 * Holds one wave's server drops, split across the wave's enemies by enemy index. InitDropData
 * rebuilds the map from JSON. GetDropItems hands out an enemy's share and removes it. IsClear
 * reports whether every share has been taken, and DirectCollected recycles whatever remains and
 * then empties the map.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using LitJson;

namespace Assets.Scripts.Core.Data
{
    /// <summary>
    /// 关卡掉落：把本波服务器下发的掉落物分给本波的怪物，怪物死亡时掉出分到的那一份
    /// </summary>
    public class LevelDropDevice : IDropDevice
    {
        /// <summary>
        /// Keyed by enemy index; only indexes that received at least one item have an entry.
        /// </summary>
        private readonly Dictionary<int, List<BaseItem>> _dropItems = new Dictionary<int, List<BaseItem>>();

        public void InitDropData(JsonData dropdata)
        {
            // Clearing first throws away any share left over from the previous wave, even when the
            // new data holds no items.
            _dropItems.Clear();
            List<BaseItem> items = MonoBehaviourSingleton<DropManager>.Instance.GetItemsFromJson(dropdata);
            if (items == null || items.Count == 0)
            {
                return;
            }
            // Clamped to at least 1 so the modulo below never divides by zero; with no enemies
            // reported, every item goes to index 0.
            int enemyCount = UnityEngine.Mathf.Max(1, MonoBehaviourSingleton<LevelManager>.Instance.EnemyNum);
            for (int i = 0; i < items.Count; i++)
            {
                // Items are dealt round-robin: 5 items over 3 enemies gives index 0 items 0 and 3,
                // index 1 items 1 and 4, and index 2 item 2.
                int index = i % enemyCount;
                List<BaseItem> list;
                if (!_dropItems.TryGetValue(index, out list))
                {
                    list = new List<BaseItem>(2);
                    _dropItems.Add(index, list);
                }
                list.Add(items[i]);
            }
        }

        /// <summary>
        /// 第index只怪物的掉落，取出后不再重复掉落
        /// </summary>
        public List<BaseItem> GetDropItems(int index = 0)
        {
            List<BaseItem> items;
            // Because the entry is removed when read, a second call for the same index returns
            // null.
            if (_dropItems.TryGetValue(index, out items))
            {
                _dropItems.Remove(index);
                return items;
            }
            return null;
        }

        public bool IsClear()
        {
            return _dropItems.Count == 0;
        }

        /// <summary>
        /// 没来得及掉出的物品直接算作拾取（服务器已发放到背包）
        /// </summary>
        public void DirectCollected()
        {
            foreach (var items in _dropItems.Values)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    // Each undropped item is recycled before the map is cleared, so nothing is
                    // left for GetDropItems to return.
                    items[i].TryRecycle();
                }
            }
            _dropItems.Clear();
        }
    }
}
