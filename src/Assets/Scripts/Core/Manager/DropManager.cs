/*
 * Turns JSON drop data into item lists, spawns pooled drop objects around a point, and counts how
 * many are on the ground. In normal level mode, drops come from a LevelDropDevice created in Awake
 * and filled by InitLevelDropData. The JSON readers build BaseItem lists through ItemPool or
 * ItemTransformer and do not spawn anything. DropItemAtPos spawns each item through
 * GetDropItemTransform, and RecycleDropItem returns it to the pool. The shared ground counter
 * stays accurate only if each spawn is matched by one recycle.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Data;
using Assets.Scripts.General;

using LitJson;

namespace Assets.Scripts.Core.Manager
{
    public class DropManager : MonoBehaviourSingleton<DropManager>
    {
        /// <summary>
        /// Half-width of the random X scatter: each spawned item lands within plus or minus 2 units
        /// of the drop position.
        /// </summary>
        private const float WidthX = 2f;

        /// <summary>
        /// Z step between neighbouring items in DropItemAtPos, which places them alternately in
        /// front of and behind the drop position.
        /// </summary>
        private const float SpaceZ = 0.15f;
        private IDropDevice _dropDevice;
        /// <summary>
        /// Goes up on each spawn and down on each recycle; ResetItemNum sets it to zero without
        /// recycling anything.
        /// </summary>
        private int _itemOnGroundAmount;
        private IDropDevice _levelDropDevice;

        protected override void Awake()
        {
            base.Awake();

            // Made here so InitLevelDropData and GetLevelDropItems can use it right after Awake.
            _levelDropDevice = new LevelDropDevice();
        }

        /// <summary>
        /// 初始化当前关卡的掉落数据
        /// </summary>
        /// <param name="jsonData"></param>
        public void InitLevelDropData(JsonData jsonData)
        {
            // Drops still held from the previous level are collected first, so InitDropData starts
            // from an empty device.
            if (!_levelDropDevice.IsClear())
            {
                _levelDropDevice.DirectCollected();
            }

            _levelDropDevice.InitDropData(jsonData);
        }

        
        /// <summary>
        /// 重置场上临时掉落物品的数量统计为0
        /// </summary>
        public void ResetItemNum()
        {
            _itemOnGroundAmount = 0;
        }

        public List<BaseItem> GetDropItems(int index = 0)
        {
            // Only normal level mode uses the level device and passes index through; other modes
            // always ask _dropDevice for index 0 and return null if it is unset.
            if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal))
            {
                return GetLevelDropItems(index);
            }

            return _dropDevice != null ? _dropDevice.GetDropItems(0) : null;
        }

        public List<BaseItem> GetLevelDropItems(int index = 0)
        {
            return _levelDropDevice.GetDropItems(index);
        }

        /// <summary>
        /// Creates the drop item.
        /// </summary>
        /// <returns>The drop item.</returns>
        /// <param name="pos">Position.</param>
        public Transform GetDropItemTransform(Vector3 pos)
        {
            // Counted before spawning, so HasDropItemOnGround is true as soon as the object
            // exists.
            _itemOnGroundAmount++;

            return PoolHandler.Instance.GetDropItemPool().Spawn("DropItem", pos, Quaternion.identity);
        }

        public void RecycleDropItem(Transform dropItem)
        {
            _itemOnGroundAmount--;

            PoolHandler.Instance.RecycleDropItem(dropItem);
        }

        public bool HasDropItemOnGround
        {
            // True while at least one spawned drop has not been recycled since the last
            // ResetItemNum.
            get { return _itemOnGroundAmount > 0; }
        }

        public void DropItemAtPos(List<BaseItem> dropItems, Vector3 pos)
        {
            if (dropItems != null)
            {
                for (var i = 0; i < dropItems.Count; i++)
                {
                    // Mathf.Pow returns a float, so the division by 2 is not integer division. The
                    // Z offsets for i = 0,1,2,3 are 0.075, -0.15, 0.225, -0.3, spreading items on
                    // alternate sides of the position.
                    var spawnItem = GetDropItemTransform(pos + new Vector3(Random.Range(-WidthX, WidthX), 0,
                        Mathf.Pow(-1, i%2) *(i + 1)/2 *SpaceZ));

                    // Each pooled object is reset with its BaseItem, so reused objects carry no
                    // data from earlier drops.
                    spawnItem.GetComponent<DropItem>().Reset(dropItems[i]);
                }
            }
        }

        public List<BaseItem> GetItemsFormJsonMail(JsonData dropData, int maxCount = 0)
        {
            // Empty data returns null, not an empty list; callers must check for null.
            if (dropData.Count == 0) return null;

            // A positive maxCount caps how many entries are read. Zero or less reads every entry.
            var dropCount = (maxCount > 0) ? Mathf.Min(maxCount, dropData.Count) : dropData.Count;
            var dropItems = new List<BaseItem>(dropCount);

            for (int i = 0; i < dropCount; i++)
            {
                if (dropData[i] != null && dropData[i].Count > 0)
                {
                    var itemType = (int)dropData[i][0];

                    // A consumable entry with a scalar fourth element expands into that many
                    // separate items. Any other entry adds exactly one item.
                    if (itemType == ItemTransformer.ConsumableItemIndex
                        && dropData[i].Count > 3
                        && !dropData[i][3].IsArray)
                    {
                        var itemNum = (int)dropData[i][3];
                        // The loop bound is re-read on every pass, so the extra items use up the
                        // budget. For example, with three entries where the first has a count of
                        // 3, dropCount becomes 1 and only that entry is read, giving three items.
                        dropCount = dropCount - itemNum + 1;

                        for (int j = 0; j < itemNum; j++)
                        {
                            dropItems.Add(ItemTransformer.TransformItem(itemType, (int)dropData[i][1], (int)dropData[i][2]));
                        }
                    }
                    else
                    {
                        dropItems.Add(ItemTransformer.TransformItem(itemType, (int)dropData[i][1], (int)dropData[i][2]));
                    }
                }
            }

            return dropItems;
        }

        /// <summary>
        /// 从Json数据中获取物品道具信息
        /// </summary>
        /// <param name="dropData"></param>
        /// <param name="moreItem">是否掉落更多物品</param>
        /// <param name="_count">掉落物品数量</param>
        /// <returns></returns>
        public List<BaseItem> GetItemsFromJson(JsonData dropData, bool moreItem = false, int _count = 5)
        {
            // Section layout by index: 0 token totals, 1 consumables, 2 equipment, 3 chest items,
            // 4 tokens, 5 titles. Missing trailing sections are skipped.
            if (dropData.Count == 0) return null;

            var dropItems = new List<BaseItem>(dropData.Count);

            //0 position     Token7CoverAmount
            if (dropData[0] != null && dropData[0].Count > 0)
            {
                // Section 0 sets inventory totals directly and adds nothing to the returned list.
                InventoryManager.Instance.SetTokenAmount(9001,
                    ulong.Parse(dropData[0][0].ToString()));

                InventoryManager.Instance.SetTokenAmount(9002,
                    ulong.Parse(dropData[0][1].ToString()));
            }

            //1 mail position     消耗品(体力药 免费复活和小地图除外，其他正常) 
            if (dropData.Count > 1 && dropData[1] != null)
            {
                for (int i = 0; i < dropData[1].Count; i++)
                {
                    if (moreItem)
                    {
                        // With moreItem set, each consumable amount is split over _count items
                        // instead of one.
                        DropMoreItem(dropItems, 1, (int) dropData[1][i][0], (int) dropData[1][i][1], _count);
                    }
                    else
                        dropItems.Add(ItemPool.Instance.GetConsumableItem(((int) dropData[1][i][0]),
                            (int) dropData[1][i][1]));
                }
            }
            //2 装备,123
            if (dropData.Count > 2 && dropData[2] != null)
            {
                for (int i = 0; i < dropData[2].Count; i++)
                {
                    // Arguments are read out of order: element 0, element 3, quality from element
                    // 1, and element 2 passed as raw JsonData.
                    dropItems.Add(ItemPool.Instance.GetEquipment((int) dropData[2][i][0],
                        (int) dropData[2][i][3], (ItemQuality) ((int) dropData[2][i][1]),
                        dropData[2][i][2]));
                }
            }
            //3 蓝图，456
            if (dropData.Count > 3 && dropData[3] != null)
            {
                for (int i = 0; i < dropData[3].Count; i++)
                {
                    dropItems.Add(ItemPool.Instance.GetChestItem((int) dropData[3][i][0],
                        (int) dropData[3][i][1]));
                }
            }
            //4 货币和掉件，78全部邮件通过，789
            if (dropData.Count > 4 && dropData[4] != null)
            {
                for (int i = 0; i < dropData[4].Count; i++)
                {
                    // Only ids 9001 and 9002 are split when moreItem is set. They then go through
                    // AddDropItem's GetCoinItem and GetDiamondItem rather than GetTokenItem.
                    if (moreItem && ((int) dropData[4][i][0] == 9001 || (int) dropData[4][i][0] == 9002))
                    {
                        DropMoreItem(dropItems, 4, (int) dropData[4][i][0], (int) dropData[4][i][1], _count);
                    }
                    else
                    {
                        // Ids not listed in this switch add no item.
                        switch (((int) dropData[4][i][0]))
                        {
                            case 9001:
                            case 9002:
                            case 9004:
                            case 9005:
                            case 9011:
                                dropItems.Add(ItemPool.Instance.GetTokenItem(((int) dropData[4][i][0]),
                                    ulong.Parse((dropData[4][i][1]).ToString()), true));
                                break;
                        }
                    }

                }
            }
            //5 title 
            if (dropData.Count > 5 && dropData[5] != null)
            {
                for (int i = 0; i < dropData[5].Count; i++)
                {
                    dropItems.Add(ItemPool.Instance.GetTitleItem((int) dropData[5][i][0],
                        (int) dropData[5][i][1]));
                }
            }

            return dropItems;

        }

        /// <summary>
        /// Working values for DropMoreItem, kept as fields; they only hold data during a single
        /// call.
        /// </summary>
        private int amount = 0;
        private int count = 0;
        private int average = 0;
        /// <summary>
        /// 多物品掉落
        /// </summary>
        /// <param name="dropItems"></param>
        /// <param name="_itemIndex"></param>
        /// <param name="_ItemID"></param>
        /// <param name="_itemAmount"></param>
        /// <param name="_moreCount"></param>
        private void DropMoreItem(List<BaseItem> dropItems, int _itemIndex, int _ItemID, int _itemAmount, int _moreCount)
        {
            amount = _itemAmount;
            count = _moreCount;

            // Integer division, so _moreCount must be nonzero. With amount 10 and count 3, average
            // is 3.
            average = amount / count;

            for (int j = 0; j < count - 1; j++)
            {
                AddDropItem(dropItems, _itemIndex, _ItemID, average);
            }

            // The last item takes the remainder, so the parts add up to the full amount: with 10
            // and 3 this gives 3, 3, 4.
            AddDropItem(dropItems, _itemIndex, _ItemID, amount - average * (count - 1));
        }
        /// <summary>
        /// 添加掉落
        /// </summary>
        /// <param name="dropItems"></param>
        /// <param name="_itemIndex"></param>
        /// <param name="_itemID"></param>
        /// <param name="_itemAmount"></param>
        private void AddDropItem(List<BaseItem> dropItems, int _itemIndex, int _itemID, int _itemAmount)
        {
            // Only section index 1 and ids 9001 and 9002 under index 4 produce items; any other
            // combination adds nothing.
            switch (_itemIndex)
            {
                case 1:
                    dropItems.Add(ItemPool.Instance.GetConsumableItem(_itemID, _itemAmount));
                    break;
                case 4:
                    switch (_itemID)
                    {
                        case 9001:
                            dropItems.Add(ItemPool.Instance.GetCoinItem((ulong)_itemAmount));
                            break;
                        case 9002:
                            dropItems.Add(ItemPool.Instance.GetDiamondItem(_itemAmount));
                            break;
                    }
                    break;
            }
        }

        public List<BaseItem> GetOverflowEquipFromJson(JsonData jsonData)
        {
            var equipItems = new List<BaseItem>(jsonData.Count);

            for (int i = 0; i < jsonData.Count; i++)
            {
                // Elements 1 and 2 of each entry are used as id and quality; element 0 is not
                // read.
                equipItems.Add(ItemPool.Instance.GetEquipment((int) jsonData[i][1],
                    (ItemQuality) ((int) jsonData[i][2])));
            }

            return equipItems;
        }
    }
}
