/*
 * Keeps the shop's item lists per tab and a per-item mark for equipment that beats what is worn.
 * The constructor builds the consumable, stone, pet and trump tabs from the config tables; the
 * equipment tab exists only after the first RefreshEquipData. RefreshShopData is the entry point
 * for server updates. It hands each section to a refresh method that resizes that tab's list to
 * the new entry count, recycling dropped items and reusing surviving ones. It raises
 * OnShopDataChanged once all sections are applied.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI.Forms.Shop;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Core.Data
{
    public class ShopData
    {
        public int ShopRefreshTimes;
        /// <summary>
        /// One list per tab, where a slot's position lines up with the position of its server
        /// entry.
        /// </summary>
        public Dictionary<ShopTabs, List<ShopItemData>> ShopItemDatas;
        public bool HasBetterEquipment;
        /// <summary>
        /// Keyed by ShopItemData.ItemIndex for the equipment tab, with true marking an item better
        /// than the equipped one. RefreshEquipDot rebuilds it from scratch.
        /// </summary>
        public Dictionary<int, bool> ShopRedDictionary;

        /// <summary>
        /// Raised only by RefreshShopData, after every section present in the payload has been
        /// applied.
        /// </summary>
        public event Action OnShopDataChanged;

        public ShopData()
        {
            HasBetterEquipment = false;
            ShopItemDatas = new Dictionary<ShopTabs, List<ShopItemData>>(3);
            List<ShopItemData> temp = null;
            ShopRedDictionary = new Dictionary<int, bool>(6);
            #region 道具
            var itemKeys = ShopItemConfig.GetKeys();
            temp = new List<ShopItemData>(itemKeys.Length);
            for (int i = 0, imax = itemKeys.Length; i < imax; ++i)
            {
                // The three Buy values are passed to TransformItem, and the third is also the
                // quantity shown in the name.
                var item = ItemTransformer.TransformItem(ShopItemConfig.Get(itemKeys[i]).Buy[0], ShopItemConfig.Get(itemKeys[i]).Buy[1], ShopItemConfig.Get(itemKeys[i]).Buy[2]);
                // A quantity other than one is appended to the name, so a quantity of 5 adds *5.
                if (ShopItemConfig.Get(itemKeys[i]).Buy[2] != 1)
                {
                    item.ItemName = item.ItemName + "*" + ShopItemConfig.Get(itemKeys[i]).Buy[2];
                }
                temp.Add(new ShopItemData(item, i, ShopItemConfig.Get(itemKeys[i]).Price, ShopItemConfig.Get(itemKeys[i]).Buy[0], 10));
            }
            ShopItemDatas.Add(ShopTabs.Consumable, temp);
            #endregion
            #region 宝石
            var gemKeys = ShopGemConfig.GetKeys();
            var gc = gemKeys.Length;
            temp = new List<ShopItemData>(gc);
            for (int i = 0; i < gc; ++i)
            {
                temp.Add(new ShopItemData(SingletonObject<ItemPool>.Instance.GetConsumableItem((int)gemKeys[i], 1), i, ShopGemConfig.Get((int)gemKeys[i]).Price, (int)ShopTabs.Stone, 10));
            }
            ShopItemDatas.Add(ShopTabs.Stone, temp);
            #endregion
            #region 宠物
            var petKeys = ShopPetConfig.GetKeys();
            gc = petKeys.Length;
            temp = new List<ShopItemData>(gc);
            for (int i = 0; i < gc; ++i)
            {
                temp.Add(new ShopItemData(SingletonObject<ItemPool>.Instance.GetConsumableItem(petKeys[i], 1), i, ShopPetConfig.Get(petKeys[i]).Price, (int)ShopTabs.Pet, 10));
            }
            ShopItemDatas.Add(ShopTabs.Pet, temp);
            #endregion
            #region 扑克技能
            var trumpKeys = ShopTrumpConfig.GetKeys();
            gc = trumpKeys.Length;
            temp = new List<ShopItemData>(gc);
            for (int i = 0; i < gc; ++i)
            {
                temp.Add(new ShopItemData(SingletonObject<ItemPool>.Instance.GetConsumableItem(trumpKeys[i], 1), i, ShopTrumpConfig.Get(trumpKeys[i]).Price, (int)ShopTabs.Trump, 10));
            }
            ShopItemDatas.Add(ShopTabs.Trump, temp);
            #endregion
        }

        /// <summary>
        /// Keys c, p and t are optional, but d is read unconditionally, so the equipment section
        /// must be present. A null payload only logs an error and raises no event.
        /// </summary>
        public void RefreshShopData(JsonData jsonData)
        {
            if (jsonData != null)
            {
                if (jsonData.Keys.Contains("c"))
                {
                    ShopRefreshTimes = (int)jsonData["c"];
                }
                RefreshEquipData(jsonData["d"]);
                if (jsonData.Keys.Contains("p"))
                {
                    RefreshPetData(jsonData["p"]);
                }
                if (jsonData.Keys.Contains("t"))
                {
                    RefreshTrumpData(jsonData["t"]);
                }
                if (OnShopDataChanged != null)
                {
                    OnShopDataChanged();
                }
            }
            else
            {
                Debug.LogError("null data");
            }
        }

        /// <summary>
        /// Each entry is an array of item id, quality and a JSON value passed through to the
        /// equipment, followed by a value stored as the index, a two-element price pair and one
        /// more value. The second price element goes through ToJson and long.Parse, so it is read
        /// as a long whatever numeric type LitJson parsed it as. Entries are matched to list slots
        /// by position.
        /// </summary>
        public void RefreshEquipData(JsonData equipData)
        {
            if (ShopItemDatas.ContainsKey(ShopTabs.Equipment))
            {
                var leastRefreshData = ShopItemDatas[ShopTabs.Equipment];
                // Shrinks from the end so the indices still to be removed stay valid, passing each
                // dropped item to Recycle.
                if (equipData.Count < leastRefreshData.Count)
                {
                    for (int i = leastRefreshData.Count - 1; i >= equipData.Count; --i)
                    {
                        leastRefreshData[i].Item.Recycle();
                        leastRefreshData.RemoveAt(i);
                    }
                }
                else if (equipData.Count > leastRefreshData.Count)
                {
                    // New slots are built from pooled equipment. They then also pass through the
                    // loop below, which sets their data again to the same values.
                    for (int i = leastRefreshData.Count; i < equipData.Count; ++i)
                    {
                        leastRefreshData.Add(new ShopItemData(SingletonObject<ItemPool>.Instance.GetEquipment((int)equipData[i][0], (ItemQuality)(int)equipData[i][1], equipData[i][2]), (int)equipData[i][3], (int)equipData[i][4][0], long.Parse(equipData[i][4][1].ToJson()), 0, (int)equipData[i][5]));
                    }
                }

                // Every slot, old or new, is re-initialised in place, so existing Equipment
                // objects are reused rather than fetched again. The cast requires every item in
                // this tab to be an Equipment.
                for (int i = 0; i < equipData.Count; ++i)
                {
                    ((Equipment)leastRefreshData[i].Item).Init((int)equipData[i][0], (ItemQuality)(int)equipData[i][1], equipData[i][2]);
                    leastRefreshData[i].Reset((int)equipData[i][3], (int)equipData[i][4][0], long.Parse(equipData[i][4][1].ToJson()), 0, (int)equipData[i][5]);
                }
            }
            else
            {
                var leastRefreshData = new List<ShopItemData>(equipData.Count);
                for (int i = 0; i < equipData.Count; ++i)
                {
                    leastRefreshData.Add(new ShopItemData(SingletonObject<ItemPool>.Instance.GetEquipment((int)equipData[i][0], (ItemQuality)(int)equipData[i][1], equipData[i][2]), (int)equipData[i][3], (int)equipData[i][4][0], long.Parse(equipData[i][4][1].ToJson()), 0, (int)equipData[i][5]));
                }
                ShopItemDatas.Add(ShopTabs.Equipment, leastRefreshData);
            }
            // The marks are recomputed after every equipment change.
            RefreshEquipDot();
        }

        /// <summary>
        /// Requires the equipment tab, which only RefreshEquipData creates. An item is marked when
        /// its occupation is active and that occupation's player finds it better than the equipped
        /// slot. HasBetterEquipment is true when any item is marked. ItemIndex values must be
        /// distinct, since Dictionary.Add throws on a repeated key.
        /// </summary>
        public void RefreshEquipDot()
        {
            ShopRedDictionary.Clear();
            HasBetterEquipment = false;
            var leastRefreshData = ShopItemDatas[ShopTabs.Equipment];
            for (int i = 0; i < leastRefreshData.Count; ++i)
            {
                var equipment = leastRefreshData[i].Item as Equipment;
                if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.IsOccuptionActive(equipment.EquipOccupation) == true && MonoBehaviourSingleton<PlayerController>.Instance.GetPlayer(equipment.EquipOccupation).MainPlayerStatus.EquipmentSlots.IsBetterEquip(equipment))
                {
                    ShopRedDictionary.Add(leastRefreshData[i].ItemIndex, true);
                    HasBetterEquipment = true;
                }
                else
                {
                    ShopRedDictionary.Add(leastRefreshData[i].ItemIndex, false);
                }
            }
        }

        /// <summary>
        /// The payload is a JSON object keyed by item id as text, holding one integer per id, and
        /// petData[i] reads the value at the same position as idKeys[i]. Prices come from
        /// ShopPetConfig. The second price part is multiplied by that value, divided by ten and
        /// floored, so 155 with a value of 7 gives 108.
        /// </summary>
        public void RefreshPetData(JsonData petData)
        {
            // The constructor always creates the pet tab, so this branch is the one normally
            // taken.
            if (ShopItemDatas.ContainsKey(ShopTabs.Pet))
            {
                var leastRefreshData = ShopItemDatas[ShopTabs.Pet];
                string[] idKeys = new string[petData.Count];
                petData.Keys.CopyTo(idKeys, 0);
                if (petData.Count < leastRefreshData.Count)
                {
                    for (int i = leastRefreshData.Count - 1; i >= petData.Count; --i)
                    {
                        leastRefreshData[i].Item.Recycle();
                        leastRefreshData.RemoveAt(i);
                    }
                }
                else if (petData.Count > leastRefreshData.Count)
                {
                    for (int i = leastRefreshData.Count; i < idKeys.Length; ++i)
                    {
                        leastRefreshData.Add(new ShopItemData(SingletonObject<ItemPool>.Instance.GetConsumableItem(int.Parse(idKeys[i]), 1), i, ShopPetConfig.Get(int.Parse(idKeys[i])).Price[0], (long)Math.Floor(ShopPetConfig.Get(int.Parse(idKeys[i])).Price[1] * (int)petData[i] / 10.0f), (int)ShopTabs.Pet, (int)petData[i]));
                    }
                }

                // A slot whose item id differs from the key at its position is recycled and
                // replaced. Every slot is then reset with newly computed prices, so prices follow
                // the new values even when the item is unchanged.
                for (int i = 0; i < idKeys.Length; ++i)
                {
                    if (leastRefreshData[i].Item.ItemId != int.Parse(idKeys[i]))
                    {
                        leastRefreshData[i].Item.Recycle();
                        leastRefreshData[i] = new ShopItemData(SingletonObject<ItemPool>.Instance.GetConsumableItem(int.Parse(idKeys[i]), 1), i, ShopPetConfig.Get(int.Parse(idKeys[i])).Price[0], (long)Math.Floor(ShopPetConfig.Get(int.Parse(idKeys[i])).Price[1] * (int)petData[i] / 10.0f), (int)ShopTabs.Pet, (int)petData[i]);
                    }
                    leastRefreshData[i].Reset(i, ShopPetConfig.Get(int.Parse(idKeys[i])).Price[0], (long)Math.Floor(ShopPetConfig.Get(int.Parse(idKeys[i])).Price[1] * (int)petData[i] / 10.0f), (int)ShopTabs.Pet, (int)petData[i]);
                }
            }
            else
            {
                var leastRefreshData = new List<ShopItemData>(petData.Count);
                if (petData.Count < leastRefreshData.Count)
                {
                    for (int i = leastRefreshData.Count - 1; i > petData.Count; --i)
                    {
                        leastRefreshData[i].Item.Recycle();
                        leastRefreshData.RemoveAt(i);
                    }
                }
                else if (petData.Count > leastRefreshData.Count)
                {
                    string[] idKeys = new string[petData.Count];
                    petData.Keys.CopyTo(idKeys, 0);
                    for (int i = leastRefreshData.Count; i < idKeys.Length; ++i)
                    {
                        leastRefreshData.Add(new ShopItemData(SingletonObject<ItemPool>.Instance.GetConsumableItem(int.Parse(idKeys[i]), 1), i, ShopPetConfig.Get(int.Parse(idKeys[i])).Price[0], (long)Math.Floor(ShopPetConfig.Get(int.Parse(idKeys[i])).Price[1] * (int)petData[i] / 10.0f), (int)ShopTabs.Pet, (int)petData[i]));
                    }
                }
                ShopItemDatas.Add(ShopTabs.Pet, leastRefreshData);
            }
        }

        /// <summary>
        /// Reuses the existing trump list when there is one; otherwise it creates and registers a
        /// new one. InitTrumpData does the reconciling in both cases.
        /// </summary>
        public void RefreshTrumpData(JsonData trumpData)
        {
            List<ShopItemData> leastTrumpData;
            if (ShopItemDatas.ContainsKey(ShopTabs.Trump))
            {
                leastTrumpData = ShopItemDatas[ShopTabs.Trump];
                InitTrumpData(leastTrumpData, trumpData);
            }
            else
            {
                leastTrumpData = new List<ShopItemData>(trumpData.Count);
                InitTrumpData(leastTrumpData, trumpData);
                ShopItemDatas.Add(ShopTabs.Trump, leastTrumpData);
            }
        }

        /// <summary>
        /// Reconciles a trump list with a JSON object keyed by item id as text. It resizes the list
        /// to the key count, replaces slots whose item id differs from the key at the same
        /// position, then resets prices. The second price part is scaled as on the pet tab, so 200
        /// with a value of 5 gives 100.
        /// </summary>
        private void InitTrumpData(List<ShopItemData> itemDatas, JsonData trumpData)
        {
            string[] idKeys = new string[trumpData.Count];
            trumpData.Keys.CopyTo(idKeys, 0);
            if (trumpData.Count < itemDatas.Count)
            {
                for (int i = itemDatas.Count - 1; i >= trumpData.Count; --i)
                {
                    itemDatas[i].Item.Recycle();
                    itemDatas.RemoveAt(i);
                }
            }
            else if (trumpData.Count > itemDatas.Count)
            {
                for (int i = itemDatas.Count; i < trumpData.Count; ++i)
                {
                    itemDatas.Add(new ShopItemData(SingletonObject<ItemPool>.Instance.GetConsumableItem(int.Parse(idKeys[i]), 1), i, ShopTrumpConfig.Get(int.Parse(idKeys[i])).Price[0], (long)Math.Floor(ShopTrumpConfig.Get(int.Parse(idKeys[i])).Price[1] * (int)trumpData[i] / 10.0f), (int)ShopTabs.Trump, (int)trumpData[i]));
                }
            }
            // Bounded by both lengths, which are equal once the resize above has run.
            for (int i = 0; i < itemDatas.Count && i < idKeys.Length; ++i)
            {
                if (itemDatas[i].Item.ItemId != int.Parse(idKeys[i]))
                {
                    itemDatas[i].Item.Recycle();
                    itemDatas[i] = new ShopItemData(SingletonObject<ItemPool>.Instance.GetConsumableItem(int.Parse(idKeys[i]), 1), i, ShopTrumpConfig.Get(int.Parse(idKeys[i])).Price[0], (long)Math.Floor(ShopTrumpConfig.Get(int.Parse(idKeys[i])).Price[1] * (int)trumpData[i] / 10.0f), (int)ShopTabs.Trump, (int)trumpData[i]);
                }
            }
            // Finds each slot's value by matching key to item id rather than by position. After
            // the previous loop every slot's id equals its positional key, so a match is found,
            // and Reset runs only on that match.
            for (int i = 0; i < itemDatas.Count; ++i)
            {
                int count = 10;
                foreach (var key in trumpData.Keys)
                {
                    if (int.Parse(key) == itemDatas[i].Item.ItemId)
                    {
                        count = (int)trumpData[key];
                        itemDatas[i].Reset(i, ShopTrumpConfig.Get(itemDatas[i].Item.ItemId).Price[0], (long)Math.Floor(ShopTrumpConfig.Get(itemDatas[i].Item.ItemId).Price[1] * count / 10.0f), (int)ShopTabs.Trump, count);
                        break;
                    }
                }

            }
        }
    }
}
