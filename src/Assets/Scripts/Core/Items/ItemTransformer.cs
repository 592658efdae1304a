/*
 * Turns numeric or JSON item descriptors (a form index, an item id and an optional third value)
 * into BaseItem objects taken from the ItemPool singleton. Every batch overload sends each entry
 * through TransformItem(int,int,int). That method picks the pool getter by form index and reads
 * the third value as a count, a quality or a token amount, depending on the form. An unknown form
 * index logs an error and yields null, and the list methods add that null unfiltered.
 */
using Assets.Scripts.General;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Core.Pools;

namespace Assets.Scripts.Core.Items
{
    public static class ItemTransformer
    {
        //提供物品工厂输入类型
        public const int ConsumableItemIndex = 1;
        /// <summary>
        /// The form indices run 1 to 5 with no gaps, and the range check in TransformItems(int[])
        /// relies on ConsumableItemIndex being the lowest and TitleItemIndex the highest.
        /// </summary>
        public const int EquipmentIndex = ConsumableItemIndex + 1;
        public const int ChestItemIndex = EquipmentIndex + 1;
        public const int TokenItemIndex = ChestItemIndex + 1;
        public const int TitleItemIndex = TokenItemIndex + 1;

        public static BaseItem TransformItem(int formIndex, int itemId, int param = 1)
        {
            switch (formIndex)
            {
                case ConsumableItemIndex:
                    return SingletonObject<ItemPool>.Instance.GetConsumableItem(itemId, param);
                case EquipmentIndex:
                    // For equipment the third value is cast to ItemQuality instead of being a
                    // count, so the default param of 1 means quality value 1.
                    return SingletonObject<ItemPool>.Instance.GetEquipment(itemId, (ItemQuality)param);
                case ChestItemIndex:
                    return SingletonObject<ItemPool>.Instance.GetChestItem(itemId, param);
                case TokenItemIndex:
                    return SingletonObject<ItemPool>.Instance.GetTokenItem(itemId, (ulong)param, true);
                case TitleItemIndex:
                    return SingletonObject<ItemPool>.Instance.GetTitleItem(itemId, param);
                default:
                    Debug.LogError("非法数据：FormId:" + formIndex + " itemId:" + itemId);
                    break;
            }
            return null;
        }

        public static BaseItem TransformItem(int[] data)
        {
            if (data.Length == 2)
            {
                return TransformItem(data[0], data[1]);
            }
            else
            {
                return TransformItem(data[0], data[1], data[2]);
            }
        }

        public static List<BaseItem> TransformItems(int[] data)
        {
            // Guesses the stride: triples when the length divides by 3, otherwise pairs.
            int Offset = data.Length % 3 == 0 ? 3 : 2;
            // This check runs only when the length divides by 6. For example, [1,10,3,20,2,30] has
            // 20 in a form slot, so it falls back to pairs and gives three items.
            for (int i = 0; Offset == 3 && data.Length % 2 == 0 && i < data.Length; i += 3)
            {
                if (data[i] < ConsumableItemIndex || data[i] > TitleItemIndex) Offset = 2;
            }
            List<BaseItem> itemList = new List<BaseItem>(data.Length / Offset);

            // Integer division drops any trailing elements that don't fill a whole stride.
            for (int i = 0; i < data.Length / Offset; i++)
            {
                itemList.Add(TransformItem(data[i * Offset], data[i * Offset + 1], Offset == 3 ? data[i * Offset + 2] : 1));
            }

            return itemList;
        }

        public static List<BaseItem> TransformItems(string jsonStr)
        {
            return TransformItems(JsonMapper.ToObject(jsonStr));
        }

        public static List<BaseItem> TransformItems(JsonData jsonData)
        {
            List<BaseItem> itemList = new List<BaseItem>(jsonData.Count);

            for (int i = 0; i < jsonData.Count; i++)
            {
                // Each entry is an inner array whose third element is optional and defaults to 1.
                itemList.Add(TransformItem((int)jsonData[i][0], (int)jsonData[i][1], jsonData[i].Count > 2 ? (int)jsonData[i][2] : 1));
            }

            return itemList;
        }

        /// <summary>
        /// 材料商店-按道具折扣方式，disCount 为百分比，100 为原价
        /// </summary>
        public static List<BaseItem> TransformItemsByDiscount(JsonData jsonData, int disCount = 100)
        {
            List<BaseItem> itemList = new List<BaseItem>(jsonData.Count);

            for (int i = 0; i < jsonData.Count; i++)
            {
                // The third element is required here. Count 3 at disCount 50 gives 1.5, and
                // CeilToInt makes it 2.
                float result = (int)jsonData[i][2] * disCount / 100f;
                itemList.Add(TransformItem((int)jsonData[i][0], (int)jsonData[i][1], Mathf.CeilToInt(result)));
            }


            return itemList;
        }

        public static List<BaseItem> TransformItemsFromJsonArr(JsonData jsonData)
        {
            // Reads a flat array of triples and ignores one or two leftover elements.
            int Length = jsonData.Count / 3;
            List<BaseItem> itemList = new List<BaseItem>(Length);

            for (int i = 0; i < Length; i++)
            {
                itemList.Add(TransformItem((int)jsonData[i * 3], (int)jsonData[i * 3 + 1], (int)jsonData[i * 3 + 2]));
            }

            return itemList;
        }
    }
}
