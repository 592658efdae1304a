/*
 * Keeps the player's whole inventory in one persistent singleton: chests (stackable and timed),
 * consumables, equipment, tokens and titles, each in a dictionary plus an ordered key list or
 * sorted list that the UI reads directly. Init must run before anything else, because every
 * collection is created there and the equipment lookup is filled with an empty list for each
 * unlocked occupation and equipment type 1 to 7. Server JSON flows in through the AddItemByJson
 * family and the refresh methods, which route each section to the typed Add methods and raise item
 * tips. The chest methods share three structures that must move together: _chestItems, the grouped
 * key list _chestItemKeys and the per-type counts in _chestCountByType/_chestSort. Equipment is
 * kept twice, in a flat list and in per-occupation, per-type lists, and both must be updated
 * together.
 */
namespace Assets.Scripts.Core.Manager {

    using System;
    using System.Collections.Generic;

    using Assets.Scripts.Core.Items;
    using Assets.Scripts.Core.Player;
    using Assets.Scripts.Core.Settings;
    using Assets.Scripts.UI.RedDotTip;
    using Assets.Scripts.UI.Tips;
    using Assets.Scripts.General;
    using Assets.Scripts.Core.Pools;

    using CodeStage.AntiCheat.ObscuredTypes;

    using UnityEngine;
    using LitJson;

    public class InventoryManager : MonoBehaviourSingleton<InventoryManager> {

        /// <summary>
        /// Number of entries in _chestItemKeys for each chest type. A type whose count drops to 0
        /// keeps its entry here and in _chestSort, so offset sums just add 0 for it.
        /// </summary>
        private Dictionary<int, int> _chestCountByType;
        /// <summary>
        /// Chest types that have ever been added, kept in ascending order by AddChestKey. Block
        /// offsets in _chestItemKeys follow this order.
        /// </summary>
        private List<int> _chestSort;
        /// <summary>
        /// Chest dictionary keys grouped into consecutive blocks by chest type, in _chestSort
        /// order. A block's start is the sum of the counts of the types before it. Time chests
        /// appear here under their synthetic keys.
        /// </summary>
        private List<int> _chestItemKeys;
        /// <summary>
        /// Regular chests are stored under their ItemId and time chests under the synthetic key
        /// built in AddTimeChestItem, so one dictionary holds both kinds.
        /// </summary>
        private Dictionary<int, ChestItem> _chestItems;
        /// <summary>
        /// Time chests ordered by remaining time, ties broken by DictionaryKey.
        /// RefreshTimeChestItem assigns server times to entries by their position in this list.
        /// </summary>
        public List<TimeChestItem> TimeChestItems;

        /// <summary>
        /// Consumable ids in the order built by AddConsumableItem's insertion scan; returned by
        /// reference to callers.
        /// </summary>
        private List<int> _consumableItemKeys;
        private Dictionary<int, ConsumableItem> _consumableItems;

        /// <summary>
        /// Per-occupation, per-equipment-type lists. Only occupations 1 to
        /// GameConfig.UnlockedOccuptionCount exist, so indexing any other occupation throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<Occupation, Dictionary<EquipmentType, List<Equipment>>> _equipmentsSorted;
        /// <summary>
        /// Flat list of all equipment. GetItem and GetEquipment index it by position, and inventory
        /// size checks count it.
        /// </summary>
        private List<Equipment> _equipments;

        private Dictionary<int, TokenItem> _tokenItems;

        private List<int> _titleItemKeys;
        private Dictionary<int, TitleItem> _titleItems;

        /// <summary>
        /// Time.time of the last time-chest request or open. RequestTimeChestItem compares against
        /// it to allow at most one request per second.
        /// </summary>
        private float _lastRequestTime;

        /// <summary>
        /// Raised only through ChangeToken. Init sets it to null, which drops every existing
        /// subscriber.
        /// </summary>
        public event System.Action<int> OnTokenChange;

        /// <summary>
        /// Read through to player data on every access, so changes to the active occupation list
        /// show up without refreshing this class.
        /// </summary>
        private List<Occupation> _activeOccuption {
            get { return DataManager.Instance.PlayerData.ActiveOccuption; }
        }

        private List<Occupation> _disActiveOccuption {
            get { return DataManager.Instance.PlayerData.DisActiveOccuption; }
        }

        protected override void Awake() {
            base.Awake();
            // Unity keeps this object across scene loads, so the inventory survives scene changes.
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Builds empty collections sized from the given counts and the player's inventory
        /// capacity. Calling it again replaces all stored items and clears token listeners.
        /// </summary>
        public void Init(int chestCount, int consumableCount, int titleCount) {
            OnTokenChange = null;

            ItemPool.Instance.Init(chestCount, consumableCount, titleCount);

            _chestCountByType = new Dictionary<int, int>(4);
            _chestSort = new List<int>(4);
            _chestItemKeys = new List<int>(chestCount);
            _chestItems = new Dictionary<int, ChestItem>(chestCount);
            TimeChestItems = new List<TimeChestItem>();

            _consumableItemKeys = new List<int>(consumableCount);
            _consumableItems = new Dictionary<int, ConsumableItem>(consumableCount);

            _equipments = new List<Equipment>(DataManager.Instance.PlayerData.InventoryCapacity);
            _equipmentsSorted = new Dictionary<Occupation, Dictionary<EquipmentType, List<Equipment>>>();
            // Integer division, e.g. a capacity of 200 gives 200 / 8 / 4 = 6. It is only used as
            // the initial dictionary capacity.
            int capacityPerOccuptionKind = DataManager.Instance.PlayerData.InventoryCapacity / 8 / 4;

            for (int i = 1; i <= GameConfig.UnlockedOccuptionCount; i++) {
                Dictionary<EquipmentType, List<Equipment>> equips = new Dictionary<EquipmentType, List<Equipment>>(capacityPerOccuptionKind);
                // Equipment types run from 1 to 7, so every occupation gets exactly seven empty
                // lists; the decompose and garbage checks loop over the same range.
                for (int j = 1; j < 8; j++) {
                    equips.Add((EquipmentType)j, new List<Equipment>());
                }
                _equipmentsSorted.Add((Occupation)i, equips);
            }

            _tokenItems = new Dictionary<int, TokenItem>();

            _titleItemKeys = new List<int>(titleCount);
            _titleItems = new Dictionary<int, TitleItem>(titleCount);
        }

        /// <summary>
        /// Item type codes used throughout: 1 consumable, 2 equipment, 3 chest, 4 token, 5 title;
        /// any other code yields 0. Missing items are read from a pooled item created with amount
        /// 0, so they count as 0.
        /// </summary>
        public long GetItemCount(int itemType, int itemId) {
            switch (itemType) {
                case 1:
                    return GetConsumableItem(itemId).CurrentAmount;
                case 2:
                    // Equipment is not stackable, so the count is 1 whatever the id.
                    return 1;
                case 3:
                    // The chest amount is cast to int before widening to long, so values beyond
                    // int range do not survive this path.
                    return (int)GetChestItem(itemId).CurrentAmount;
                case 4:
                    return (long)GetTokenItem(itemId).GetAmount();
                case 5:
                    return GetTitleItem(itemId).CurrentAmount;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Same type codes as GetItemCount. For type 2 the id is a position in the flat equipment
        /// list, not an item id.
        /// </summary>
        public BaseItem GetItem(int itemType, int itemId) {
            switch (itemType) {
                case 1:
                    return GetConsumableItem(itemId);
                case 2:
                    return GetEquipment(itemId);
                case 3:
                    return GetChestItem(itemId);
                case 4:
                    return GetTokenItem(itemId);
                case 5:
                    return GetTitleItem(itemId);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Equipment (type 2) and unknown codes are ignored. Token amounts are cast from int to
        /// ulong before AddTokenItem.
        /// </summary>
        public void AddItem(int itemType, int itemId, int amount) {
            switch (itemType) {
                case 1:
                    AddConsumableItem(itemId, amount);
                    break;
                case 2:
                    break;
                case 3:
                    AddChestItem(itemId, amount);
                    break;
                case 4:
                    AddTokenItem(itemId, (ulong)amount);
                    break;
                case 5:
                    AddTitleItem(itemId, amount);
                    break;
            }
        }

        /// <summary>
        /// Subtracts directly from the stored item; nothing is removed from the collections at
        /// zero, unlike OpenChest. A missing id subtracts from a pooled item that is not stored
        /// here.
        /// </summary>
        public void MinusItem(int itemType, int itemId, int amount) {
            switch (itemType) {
                case 1:
                    GetConsumableItem(itemId).CurrentAmount -= amount;
                    break;
                case 2:
                    break;
                case 3:
                    ChestItem chestItem = GetChestItem(itemId);
                    chestItem.CurrentAmount -= amount;
                    break;
                case 4:
                    GetTokenItem(itemId).MinusToken((ulong)amount);
                    break;
                case 5:
                    GetTitleItem(itemId).CurrentAmount -= amount;
                    break;
            }
        }

        #region ChestItem

        public bool HasChestItem(int itemId) {
            return _chestItems.ContainsKey(itemId);
        }

        public List<int> GetChestItemKeys() {
            return _chestItemKeys;
        }

        /// <summary>
        /// A missing chest yields a pooled item with amount 0 that is not added to _chestItems.
        /// Time chests are stored under synthetic keys, so looking one up by ItemId also lands
        /// here.
        /// </summary>
        public ChestItem GetChestItem(int itemId) {
            return _chestItems.ContainsKey(itemId) ? _chestItems[itemId] : ItemPool.Instance.GetChestItem(itemId, 0);
        }

        /// <summary>
        /// Returns where the block for this chest type starts in _chestItemKeys. Example:
        /// _chestSort [1,3] with counts {1:2, 3:4} gives 2 for type 3. An absent type 2 finds 1 as
        /// the last smaller type, so it also gets 2. Type 5 gets 2+4 = 6.
        /// </summary>
        private int GetSortIndex(int type) {
            int sortIndex = 0;
            if (_chestSort.Contains(type)) {
                if (_chestSort.Count > 1) {
                    int index = _chestSort.IndexOf(type);
                    for (int i = 0; i < index; i++) {
                        sortIndex += _chestCountByType[_chestSort[i]];
                    }
                } else {
                    sortIndex = 0;
                }
            } else {
                // An absent type goes just after the last type smaller than it; the scan runs from
                // the end. If no type is smaller, index stays 0 and the block starts at 0.
                int index = 0;
                for (int i = _chestSort.Count - 1; i > -1; i--) {
                    if (type > _chestSort[i]) {
                        index = i + 1;
                        break;
                    }
                }

                if (index > 0) {
                    for (int i = 0; i < index; i++) {
                        sortIndex += _chestCountByType[_chestSort[i]];
                    }
                }
            }

            return sortIndex;
        }

        /// <summary>
        /// Only decrements the count; the type stays in _chestSort, so later offsets remain
        /// consistent.
        /// </summary>
        private void RemoveChestKey(int type) {
            _chestCountByType[type]--;
        }

        /// <summary>
        /// Registers one more key of this type. A new type is inserted after the last smaller type,
        /// which keeps _chestSort ascending.
        /// </summary>
        private void AddChestKey(int type) {
            if (_chestSort.Contains(type)) {
                _chestCountByType[type]++;
            } else {
                _chestCountByType.Add(type, 1);
                if (_chestSort.Count > 0) {
                    int index = 0;
                    for (int i = _chestSort.Count - 1; i > -1; i--) {
                        if (type > _chestSort[i]) {
                            index = i + 1;
                            break;
                        }
                    }
                    _chestSort.Insert(index, type);
                } else {
                    _chestSort.Add(type);
                }
            }
        }

        /// <summary>
        /// Merges into an existing stack, or inserts a new chest key inside its type block. The
        /// block length is read before AddChestKey increments the count, so this order must be
        /// kept.
        /// </summary>
        private void AddChestItem(ChestItem chestItem) {
            if (_chestItems.ContainsKey(chestItem.ItemId)) {
                _chestItems[chestItem.ItemId].AddChest((int)chestItem.CurrentAmount);
            } else {
                _chestItems.Add(chestItem.ItemId, chestItem);
                int sortIndex = GetSortIndex(chestItem.ChestType);
                if (_chestSort.Contains(chestItem.ChestType)) {
                    // Last index of the current block. Example: start 2 with 3 keys gives end 4.
                    int end = _chestCountByType[chestItem.ChestType] + sortIndex - 1;
                    // Walks back from the block's last key to just above its first, inserting
                    // after the first key smaller than ItemId. Example: block [10,20,30] at 2, new
                    // id 25: 25>30 fails, 25>20 holds at i=3, so it goes to 4. If no key matches,
                    // it goes to the block's start.
                    for (int i = end; i > sortIndex; i--) {
                        if (chestItem.ItemId > _chestItemKeys[i]) {
                            sortIndex = i + 1;
                            break;
                        }
                    }
                }
                _chestItemKeys.Insert(sortIndex, chestItem.ItemId);
                AddChestKey(chestItem.ChestType);
            }
        }

        /// <summary>
        /// An existing stack grows by amount. Otherwise a pooled chest carrying that amount is
        /// inserted through the private overload.
        /// </summary>
        public void AddChestItem(int itemId, int amount) {
            if (_chestItems.ContainsKey(itemId)) {
                GetChestItem(itemId).AddChest(amount);
            } else {
                AddChestItem(ItemPool.Instance.GetChestItem(itemId, amount));
            }
        }

        /// <summary>
        /// Removes the chest from the dictionary and the key list. The chest type for the count
        /// comes from ItemChestConfig, so the id must exist in that config when it is in
        /// _chestItemKeys.
        /// </summary>
        private void RemoveChestItem(int itemId) {
            if (_chestItems.ContainsKey(itemId)) {
                _chestItems.Remove(itemId);
            }
            if (_chestItemKeys.Contains(itemId)) {
                _chestItemKeys.Remove(itemId);
                RemoveChestKey(ItemChestConfig.Get(itemId).ChestType);
            }
        }

        /// <summary>
        /// Removes the chest only when the amount lands exactly on 0; amounts left below zero stay
        /// stored.
        /// </summary>
        public void OpenChest(ChestItem chestItem, int num = 1) {
            chestItem.CurrentAmount -= num;
            if (chestItem.CurrentAmount == 0) {
                RemoveChestItem(chestItem.ItemId);
            }
        }

        public int GetTimeChestItemCount() {
            return TimeChestItems.Count;
        }

        public bool HasRedDotActiveTimeChest() {
            for (int i = 0; i < TimeChestItems.Count; i++) {
                if (TimeChestItems[i].IsRedDotActive()) {
                    return true;
                }
            }
            return false;
        }

        public bool HasRedDotActivePkChest() {
            for (int i = 0; i < TimeChestItems.Count; i++) {
                TimeChestItem timeChestItem = TimeChestItems[i];
                // Only time chests with item ids 5381 through 5390 inclusive are considered.
                if (timeChestItem.ItemId >= 5381 && timeChestItem.ItemId <= 5390 && timeChestItem.IsRedDotActive()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stores a time chest under a unique synthetic key, places it in TimeChestItems by
        /// remaining time, and puts its key in the chest type block at the matching offset.
        /// </summary>
        private void AddTimeChestItem(TimeChestItem timeChestItem) {
            // Example: item 5381 with two time chests already held gives 5381002. The loop bumps
            // it to 5381003 and so on until the key is unused in _chestItems.
            int key = timeChestItem.ItemId * 1000 + TimeChestItems.Count;
            while (_chestItems.ContainsKey(key)) {
                key++;
            }
            timeChestItem.SetKey(key);
            _chestItems.Add(key, timeChestItem);

            // timeChestItem TimeRemaining sort
            int index = 0;
            {
                int times0;
                int times1;
                // index ends as the number of held time chests ordered before the new one: shorter
                // remaining time, or equal time with a smaller DictionaryKey. This keeps
                // TimeChestItems ascending.
                for (int i = 0; i < TimeChestItems.Count; i++) {
                    times0 = (int)TimeChestItems[i].TimeRemaining;
                    times1 = (int)timeChestItem.TimeRemaining;
                    if (times0 < times1) {
                        ++index;
                    } else if (times0 == times1) {
                        if (TimeChestItems[i].DictionaryKey < key) {
                            ++index;
                        }
                    }
                }
            }

            // AddChestKey runs before GetSortIndex here. GetSortIndex sums only the types before
            // this one, so the increment does not change the offset.
            AddChestKey(timeChestItem.ChestType);
            _chestItemKeys.Insert(index + GetSortIndex(timeChestItem.ChestType), key);
            TimeChestItems.Insert(index, timeChestItem);
        }

        /// <summary>
        /// Recycles the entry found in the list, by reference or else by DictionaryKey. It then
        /// removes the key from _chestItems, the key list and the type count.
        /// </summary>
        public void RemoveTimeChestItem(TimeChestItem timeChestItem) {
            if (TimeChestItems.Contains(timeChestItem)) {
                timeChestItem.Recycle();
                TimeChestItems.Remove(timeChestItem);
            } else {
                for (int i = 0; i < TimeChestItems.Count; i++) {
                    if (TimeChestItems[i].DictionaryKey == timeChestItem.DictionaryKey) {
                        TimeChestItems[i].Recycle();
                        TimeChestItems.RemoveAt(i);
                        break;
                    }
                }
            }

            if (_chestItems.ContainsKey(timeChestItem.DictionaryKey)) {
                _chestItems.Remove(timeChestItem.DictionaryKey);
                _chestItemKeys.Remove(timeChestItem.DictionaryKey);
                RemoveChestKey(timeChestItem.ChestType);
            }
        }

        public void OpenTimeChestItem(TimeChestItem timeChestItem) {
            // Opening restarts the one-second request throttle from now.
            _lastRequestTime = Time.time;
            RemoveTimeChestItem(timeChestItem);
        }

        public void RequestTimeChestItem() {
            // Time.time is in seconds, so a call within one second of the last request or open
            // does nothing.
            if (_lastRequestTime + 1 < Time.time) {
                _lastRequestTime = Time.time;
                ConnectServer.Instance.GetTimeBox(TimeChestCallBack);
            }
        }

        /// <summary>
        /// Code 0 is handled as success: time chests are refreshed and the inventory red dot
        /// recomputed. Any other code is only logged.
        /// </summary>
        private void TimeChestCallBack(int code, JsonData jsonData) {
            _lastRequestTime = Time.time;
            if (code == 0) {
                RefreshTimeChestItem(jsonData);
                RedTipControl.Instance.RefreshLocalRedDot(RedDotType.InventoryRed, false);
            } else {
                Debug.LogError(code);
            }
        }

        /// <summary>
        /// Syncs time chests with server entries of the form [itemId, remainingTime]. Local chests
        /// with no matching server id are removed, missing ones are created, and server times are
        /// reassigned in sorted order.
        /// </summary>
        private void RefreshTimeChestItem(JsonData jsonData) {
            List<int> timeChestIds = new List<int>(jsonData.Count);
            for (int i = 0; i < jsonData.Count; i++) {
                timeChestIds.Add((int)jsonData[i][0]);
            }

            // Each kept chest consumes one matching id, so duplicate ids match by count. After
            // this loop TimeChestItems holds at most jsonData.Count entries.
            for (int i = TimeChestItems.Count - 1; i > -1; i--) {
                if (timeChestIds.Count > 0 && timeChestIds.Contains(TimeChestItems[i].ItemId)) {
                    timeChestIds.Remove(TimeChestItems[i].ItemId);
                } else {
                    RemoveTimeChestItem(TimeChestItems[i]);
                }
            }

            if (jsonData.Count > TimeChestItems.Count) {
                // New chests are built from the server entries at positions TimeChestItems.Count
                // onward. This tops the list up to jsonData.Count entries, so the ResetTime loop
                // below stays in range.
                for (int i = TimeChestItems.Count; i < jsonData.Count; i++) {
                    TimeChestItem timeChestItem = ItemPool.Instance.GeTimeChestItem((int)jsonData[i][0], (int)jsonData[i][1]);
                    // Any regular chest stored under the same ItemId is recycled and removed from
                    // all three chest structures before the time chest is added.
                    if (_chestItems.ContainsKey(timeChestItem.ItemId)) {
                        _chestItems[timeChestItem.ItemId].Recycle();
                        _chestItems.Remove(timeChestItem.ItemId);
                    }
                    if (_chestItemKeys.Contains(timeChestItem.ItemId)) {
                        _chestItemKeys.Remove(timeChestItem.ItemId);
                        RemoveChestKey(timeChestItem.ChestType);
                    }
                    AddTimeChestItem(timeChestItem);
                }
            }

            // PvP chest close time sort
            if (jsonData.Count > 0) {
                // Insertion sort of the server times: a value not below the last is appended,
                // otherwise it goes before the first larger one. Example: [300,100,200] becomes
                // [100,200,300].
                List<int> timeRemaining = new List<int>(jsonData.Count);
                timeRemaining.Add((int)jsonData[0][1]);
                for (int i = 1; i < jsonData.Count; i++) {
                    int time = (int)jsonData[i][1];
                    if (time >= timeRemaining[timeRemaining.Count - 1]) {
                        timeRemaining.Add(time);
                    } else {
                        for (int j = 0; j < timeRemaining.Count; j++) {
                            if (timeRemaining[j] > time) {
                                timeRemaining.Insert(j, time);
                                break;
                            }
                        }
                    }
                }

                // The nth-smallest server time goes to the nth list entry, matching the list's
                // ascending time order rather than pairing times with ids.
                for (int i = 0; i < timeRemaining.Count; i++) {
                    TimeChestItems[i].ResetTime(timeRemaining[i]);
                }
            }
        }

        #endregion

        #region ConsumableItem

        public List<int> GetConsumableItemKeys() {
            return _consumableItemKeys;
        }

        /// <summary>
        /// A missing id yields a pooled item with amount 0 that is not stored, so reads never
        /// return null.
        /// </summary>
        public ConsumableItem GetConsumableItem(int itemId) {
            return _consumableItems.ContainsKey(itemId) ? _consumableItems[itemId] : ItemPool.Instance.GetConsumableItem(itemId, 0);
        }

        /// <summary>
        /// Merges into an existing stack, or stores the item and inserts its id before the first
        /// smaller key. Example: [30,20,10] plus 25 gives index 1, so [30,25,20,10]. If no key is
        /// smaller, index stays 0 and the id goes to the front.
        /// </summary>
        public void AddConsumableItem(ConsumableItem consumableItem) {
            if (_consumableItems.ContainsKey(consumableItem.ItemId)) {
                _consumableItems[consumableItem.ItemId].AddItem(consumableItem.CurrentAmount);
            } else {
                _consumableItems.Add(consumableItem.ItemId, consumableItem);
                int index = 0;
                for (int i = 0; i < _consumableItemKeys.Count; i++) {
                    if (consumableItem.ItemId > _consumableItemKeys[i]) {
                        index = i;
                        break;
                    }
                }
                _consumableItemKeys.Insert(index, consumableItem.ItemId);
            }
        }

        /// <summary>
        /// An existing entry takes any amount, including negatives, and is never removed here. A
        /// new entry is created only for a positive amount, followed by the new-treasure and
        /// new-pet checks for that id.
        /// </summary>
        public void AddConsumableItem(int itemId, int amount) {
            if (_consumableItems.ContainsKey(itemId)) {
                GetConsumableItem(itemId).CurrentAmount += amount;
            } else {
                if (amount > 0) {
                    AddConsumableItem(ItemPool.Instance.GetConsumableItem(itemId, amount));
                    DataManager.Instance.PlayerData.CheckNewTreasure(itemId);
                    DataManager.Instance.PlayerData.CheckNewPet(itemId);
                }
            }
        }

        /// <summary>
        /// Recycles and drops the item from both the dictionary and the key list. Either structure
        /// is checked on its own, so a partly present id is still cleaned.
        /// </summary>
        public void RemoveConsumable(int itemId) {
            if (_consumableItems.ContainsKey(itemId)) {
                _consumableItems[itemId].TryRecycle();
                _consumableItems.Remove(itemId);
                DataManager.Instance.PlayerData.CheckRemoveNewTreasure(itemId);
                DataManager.Instance.PlayerData.CheckRemoveNewTreasure(itemId);
            }
            if (_consumableItemKeys.Contains(itemId)) {
                _consumableItemKeys.Remove(itemId);
            }
        }

        public void SellItem(ConsumableItem consumableItem, int sellAmout = 1) {
            consumableItem.Sell(sellAmout);
        }

        #endregion ConsumableItem

        #region Equipment

        public int EquipmentAmount() {
            return _equipments.Count;
        }

        /// <summary>
        /// Grid size is the capacity, or the equipment count when it exceeds capacity, so overflow
        /// items still get a cell.
        /// </summary>
        public int InventoryGridCount() {
            return _equipments.Count > DataManager.Instance.PlayerData.InventoryCapacity ? _equipments.Count : (int)DataManager.Instance.PlayerData.InventoryCapacity;
        }

        /// <summary>
        /// In the flat list the item goes before the first entry whose IsBetterEquipment accepts
        /// it, or at the front when none does. In the occupation/type list it goes before such an
        /// entry, or at the end.
        /// </summary>
        public void AddEquipment(Equipment equipment) {
            int index = 0;
            for (int i = 0; i < _equipments.Count; i++) {
                if (_equipments[i].IsBetterEquipment(equipment)) {
                    index = i;
                    break;
                }
            }
            _equipments.Insert(index, equipment);
            // Throws KeyNotFoundException if the equipment's occupation was not created in Init.
            List<Equipment> equiops = _equipmentsSorted[equipment.EquipOccupation][equipment.EquipType];
            for (int i = 0; i < equiops.Count; i++) {
                if (equiops[i].IsBetterEquipment(equipment)) {
                    equiops.Insert(i, equipment);
                    return;
                }
            }
            equiops.Add(equipment);
        }

        public Equipment GetEquipment(int index) {
            return _equipments[index];
        }

        public List<Equipment> GetEquipments(Occupation occupation, EquipmentType equipmentType) {
            return _equipmentsSorted[occupation][equipmentType];
        }

        /// <summary>
        /// With something equipped, returns the list item that beats it under the slot's rule, or
        /// null when the equipped item stays best. With an empty slot, returns the best list item,
        /// or null for an empty list.
        /// </summary>
        Equipment GetBestEquipIgnoreLevel(EquipmentSlot slot, EquipmentType equipmentType) {
            List<Equipment> equipments = GetEquipments(slot.SlotOccupation, equipmentType);
            Equipment result = null;
            if (slot.HasEquipment()) {
                result = slot.EquipedEquipment;
                for (int i = 0; i < equipments.Count; i++) {
                    if (slot.IsBetterEquipmentInSlot(equipments[i], result)) {
                        result = equipments[i];
                    }
                }
                return result.Equals(slot.EquipedEquipment) ? null : result;
            } else {
                for (int i = 0; i < equipments.Count; i++) {
                    if (result == null) {
                        result = equipments[i];
                    } else if (slot.IsBetterEquipmentInSlot(equipments[i], result)) {
                        result = equipments[i];
                    }
                }
                return result;
            }
        }

        public void RemoveEquip(Equipment equipment) {
            if (_equipments.Contains(equipment)) {
                _equipments.Remove(equipment);
            }
            if (_equipmentsSorted[equipment.EquipOccupation][equipment.EquipType].Contains(equipment)) {
                _equipmentsSorted[equipment.EquipOccupation][equipment.EquipType].Remove(equipment);
            }
        }

        public bool HasEquipment(Occupation occupation, EquipmentType equipmentType) {
            return _equipmentsSorted[occupation][equipmentType].Count > 0;
        }

        public bool IsInventoryFull() {
            return _equipments.Count >= DataManager.Instance.PlayerData.InventoryCapacity;
        }

        /// <summary>
        /// keepUnlockRoleEquip 保留已经激活职业的装备
        /// </summary>
        public void DecomposeAllEquipment(bool isKeepUnlockRoleEquip) {
            // The flat list is rebuilt only from what the occupation loops below keep, so only
            // occupations in the active and inactive lists are added back.
            _equipments.Clear();

            for (int i = 0; i < _activeOccuption.Count; i++) {
                DecomposeActiveOccuptionEquipments(_activeOccuption[i]);
            }

            // Inactive occupations either keep their leading entries plus locked items (see
            // DecomposeDisActiveOccuptionEquipments), or keep only locked items.
            if (isKeepUnlockRoleEquip) {
                for (int i = 0; i < _disActiveOccuption.Count; i++) {
                    DecomposeDisActiveOccuptionEquipments(_disActiveOccuption[i]);
                }
            } else {
                for (int i = 0; i < _disActiveOccuption.Count; i++) {
                    Occupation occupation = _disActiveOccuption[i];
                    for (int y = 1; y < 8; y++) {
                        List<Equipment> equipList = _equipmentsSorted[occupation][(EquipmentType)y];
                        for (int x = equipList.Count - 1; x >= 0; x--) {
                            if (!equipList[x].IsLocked) {
                                equipList[x].Recycle();
                                equipList.RemoveAt(x);
                            }
                        }
                        if (equipList.Count > 0) {
                            _equipments.AddRange(equipList);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each equipment type, keeps what each slot would upgrade to plus every locked item,
        /// recycles the rest, and appends the kept items to the flat list.
        /// </summary>
        private void DecomposeActiveOccuptionEquipments(Occupation occupation) {
            PlayerEquipmentSlot playerEquipSlots = PlayerController.Instance.GetPlayer(occupation).MainPlayerStatus.EquipmentSlots;

            for (int i = 1; i < 8; i++) {
                List<Equipment> equipmentList = _equipmentsSorted[occupation][(EquipmentType)i];

                if (equipmentList.Count > 0) {
                    List<EquipmentSlot> equipSlots = playerEquipSlots.GetEquipmentSlots((EquipmentType)i);
                    List<Equipment> keptEquipment = new List<Equipment>(equipSlots.Count);

                    for (int j = 0; j < equipSlots.Count; j++) {
                        // Removing each pick from the list stops a later slot of the same type
                        // from choosing the same item.
                        Equipment keptEquip = GetBestEquipIgnoreLevel(equipSlots[j], (EquipmentType)i);
                        if (keptEquip != null) {
                            keptEquipment.Add(keptEquip);
                            equipmentList.Remove(keptEquip);
                        }
                    }

                    for (int j = 0; j < equipmentList.Count; j++) {
                        if (equipmentList[j].IsLocked) {
                            keptEquipment.Add(equipmentList[j]);
                        } else {
                            equipmentList[j].Recycle();
                        }
                    }
                    // The type list is replaced by the slot picks followed by the locked items, in
                    // that order.
                    equipmentList.Clear();
                    equipmentList.AddRange(keptEquipment);

                    if (equipmentList.Count > 0) {
                        _equipments.AddRange(equipmentList);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the first entry of each type list in list order, or the first two for type 7, plus
        /// any locked item further down. Other entries are recycled.
        /// </summary>
        private void DecomposeDisActiveOccuptionEquipments(Occupation occupation) {
            for (int i = 1; i < 8; i++) {
                List<Equipment> equipmentList = _equipmentsSorted[occupation][(EquipmentType)i];
                if (equipmentList.Count > 0) {
                    int equipKept = 0;
                    if (i == 7) {
                        equipKept = equipmentList.Count > 1 ? 2 : equipmentList.Count;
                    } else {
                        equipKept = equipmentList.Count > 0 ? 1 : 0;
                    }
                    // Walks backwards so RemoveAt does not shift indexes still to be visited.
                    // Example: 5 items, equipKept 1, visits 4 down to 1.
                    for (int j = equipmentList.Count - 1; j >= equipKept; j--) {
                        if (!equipmentList[j].IsLocked) {
                            equipmentList[j].Recycle();
                            equipmentList.RemoveAt(j);
                        }
                    }
                }

                if (equipmentList.Count > 0) {
                    _equipments.AddRange(equipmentList);
                }
            }
        }

        /// <summary>
        /// Returns the DataBaseIds DecomposeAllEquipment would keep by rank, without counting
        /// locked items. An empty result becomes [0], so callers always get at least one element.
        /// </summary>
        public int[] GetKeepEquipment(bool isKeepUnlockRoleEquip) {
            List<int> equipIdList = new List<int>();

            for (int i = 0; i < _activeOccuption.Count; i++) {
                GetActiveOccuptionEquipId(_activeOccuption[i], ref equipIdList);
            }

            if (isKeepUnlockRoleEquip) {
                for (int i = 0; i < _disActiveOccuption.Count; i++) {
                    GetDisActiveOccuptionEquipId(_disActiveOccuption[i], ref equipIdList);
                }
            }

            if (equipIdList.Count == 0) {
                equipIdList.Add(0);
            }

            return equipIdList.ToArray();
        }

        /// <summary>
        /// Finds the same slot picks as the decompose path, then reinserts them at the front of the
        /// type list in pick order. This reorders the list as a side effect.
        /// </summary>
        private void GetActiveOccuptionEquipId(Occupation occupation, ref List<int> equipIdList) {
            PlayerEquipmentSlot playerEquipSlots = PlayerController.Instance.GetPlayer(occupation).MainPlayerStatus.EquipmentSlots;

            for (int i = 1; i < 8; i++) {
                List<Equipment> equipmentList = _equipmentsSorted[occupation][(EquipmentType)i];

                if (equipmentList.Count > 0) {
                    List<EquipmentSlot> equipSlots = playerEquipSlots.GetEquipmentSlots((EquipmentType)i);
                    List<Equipment> keptEquipment = new List<Equipment>(equipSlots.Count);

                    for (int j = 0; j < equipSlots.Count; j++) {
                        Equipment keptEquip = GetBestEquipIgnoreLevel(equipSlots[j], (EquipmentType)i);
                        if (keptEquip != null) {
                            keptEquipment.Add(keptEquip);
                            equipIdList.Add(keptEquip.DataBaseId);
                            equipmentList.Remove(keptEquip);
                        }
                    }

                    for (int j = keptEquipment.Count - 1; j > -1; j--) {
                        equipmentList.Insert(0, keptEquipment[j]);
                    }
                }
            }
        }

        private void GetDisActiveOccuptionEquipId(Occupation occupation, ref List<int> equipIdList) {
            for (int i = 1; i < 8; i++) {
                List<Equipment> equipmentList = _equipmentsSorted[occupation][(EquipmentType)i];

                if (equipmentList.Count > 0) {
                    equipIdList.Add(equipmentList[0].DataBaseId);
                    // Type 7 contributes its first two entries, matching the two kept by
                    // DecomposeDisActiveOccuptionEquipments.
                    if (i == 7 && equipmentList.Count > 1) {
                        equipIdList.Add(equipmentList[1].DataBaseId);
                    }
                }
            }
        }

        public void DecomposeEquipment(Equipment equipment) {
            RemoveEquip(equipment);
            equipment.Recycle();
        }

        /// <summary> 是否存在垃圾装备 ，keepUnlockRoleEquip 保留已经激活职业的装备
        /// <returns>存在返回 true，否则返回 false</returns>
        /// </summary>
        public bool HasGarbageEquipment(bool isKeepUnlockRoleEquip) {
            for (int i = 0; i < _activeOccuption.Count; i++) {
                if (HasGarbageActiveOccuptionEquipment(_activeOccuption[i])) {
                    return true;
                }
            }

            if (isKeepUnlockRoleEquip) {
                for (int i = 0; i < _disActiveOccuption.Count; i++) {
                    if (HasGarbageDisActiveOccuptionEquipment(_disActiveOccuption[i])) {
                        return true;
                    }
                }
            } else {
                for (int i = 0; i < _disActiveOccuption.Count; i++) {
                    Occupation occupation = _disActiveOccuption[i];
                    Dictionary<EquipmentType, List<Equipment>> equipsDic = _equipmentsSorted[occupation];
                    for (int y = 1; y < 8; y++) {
                        List<Equipment> equipments = equipsDic[(EquipmentType)y];
                        for (int x = equipments.Count - 1; x >= 0; x--) {
                            if (!equipments[x].IsLocked) {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        private bool HasGarbageActiveOccuptionEquipment(Occupation occupation) {
            Dictionary<EquipmentType, List<Equipment>> equipsDic = _equipmentsSorted[occupation];
            for (int i = 1; i < 8; i++) {
                // Recomputed each iteration; the value depends only on the occupation.
                PlayerEquipmentSlot playerEquipSlots = PlayerController.Instance.GetPlayer(occupation).MainPlayerStatus.EquipmentSlots;
                List<Equipment> equipments = equipsDic[(EquipmentType)i];
                int equipSlotUsedCount = 0;
                for (int j = equipments.Count - 1; j >= 0; j--) {
                    if (!equipments[j].IsLocked) {
                        // The post-increment makes the first two unlocked items pass the count
                        // test and the third fail it. Example: unlocked counts 0 and 1 are not
                        // above 1, but 2 is. Any unlocked item the slots do not rate as better
                        // also counts as garbage.
                        if (equipSlotUsedCount++ > 1 || !playerEquipSlots.IsBetterEquip(equipments[j])) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Any unlocked item of any type counts as garbage here.
        /// </summary>
        private bool HasGarbageDisActiveOccuptionEquipment(Occupation occupation) {
            Dictionary<EquipmentType, List<Equipment>> equipsDic = _equipmentsSorted[occupation];
            for (int i = 1; i < 8; i++) {
                List<Equipment> equipments = equipsDic[(EquipmentType)i];
                for (int j = equipments.Count - 1; j >= 0; j--) {
                    if (!equipments[j].IsLocked) {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion Equipment

        #region TitleItem

        public int GetTitleItemsCount() {
            return _titleItems.Count;
        }

        public List<int> GetTitleItemKeys() {
            return _titleItemKeys;
        }

        /// <summary>
        /// A missing title yields a pooled item with amount 0 that is not stored.
        /// </summary>
        public TitleItem GetTitleItem(int itemId) {
            return _titleItems.ContainsKey(itemId) ? _titleItems[itemId] : ItemPool.Instance.GetTitleItem(itemId, 0);
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate id, so only the public overload's missing-id branch
        /// should call this. Keys are inserted by the same scan as consumables.
        /// </summary>
        private void AddTitleItem(TitleItem titleItem) {
            _titleItems.Add(titleItem.ItemId, titleItem);
            // 更新 _titleKeys
            int index = 0;
            for (int i = 0; i < _titleItemKeys.Count; i++) {
                if (titleItem.ItemId > _titleItemKeys[i]) {
                    index = i;
                    break;
                }
            }
            _titleItemKeys.Insert(index, titleItem.ItemId);

            DataManager.Instance.PlayerData.CheckIsNewTitle(titleItem.ItemId);
        }

        /// <summary>
        /// An existing title takes any amount. A new one is stored only for a positive amount,
        /// which also runs the new-title check.
        /// </summary>
        public void AddTitleItem(int itemId, int amount) {
            if (_titleItems.ContainsKey(itemId)) {
                GetTitleItem(itemId).CurrentAmount += amount;
            } else {
                if (amount > 0) {
                    AddTitleItem(ItemPool.Instance.GetTitleItem(itemId, amount));
                }
            }
        }

        public void RemoveTitleItem(int itemId) {
            if (_titleItems.ContainsKey(itemId)) {
                _titleItems[itemId].TryRecycle();
                _titleItems.Remove(itemId);
            }
            if (_titleItemKeys.Contains(itemId)) {
                _titleItemKeys.Remove(itemId);
            }
        }

        #endregion TitleItem

        #region TokenItems

        /// <summary>
        /// A missing token yields a pooled item created with 0 and the third argument true, and it
        /// is not stored, unlike GetTokenAmount.
        /// </summary>
        public TokenItem GetTokenItem(int itemId) {
            return _tokenItems.ContainsKey(itemId) ? _tokenItems[itemId] : ItemPool.Instance.GetTokenItem(itemId, 0, true);
        }

        public void AddTokenItem(int tokenId, ulong amount) {
            if (_tokenItems.ContainsKey(tokenId)) {
                _tokenItems[tokenId].AddToken(amount);
            } else {
                _tokenItems.Add(tokenId, ItemPool.Instance.GetTokenItem(tokenId, amount, false));
            }
        }

        /// <summary>
        /// Reading a missing token stores a zero entry, so the first read adds to the dictionary.
        /// </summary>
        public ulong GetTokenAmount(int tokenId) {
            if (_tokenItems.ContainsKey(tokenId)) {
                return _tokenItems[tokenId].GetAmount();
            } else {
                _tokenItems.Add(tokenId, ItemPool.Instance.GetTokenItem(tokenId, 0, false));
                return 0;
            }
        }

        public bool IsTokenDiamondsEnough(ulong amount) {
            return IsTokenEnough(9002, amount);
        }

        /// <summary>
        /// A token that has never been stored is treated as not enough for any amount, including 0.
        /// </summary>
        public bool IsTokenEnough(int tokenId, ulong amount) {
            if (_tokenItems.ContainsKey(tokenId)) {
                return _tokenItems[tokenId].IsEnough(amount);
            } else {
                return false;
            }
        }

        /// <summary>
        /// Overwrites an existing balance, or stores a new token with that amount.
        /// </summary>
        public void SetTokenAmount(int tokenId, ulong amount) {
            if (_tokenItems.ContainsKey(tokenId)) {
                _tokenItems[tokenId].SetAmount(amount);
            } else {
                _tokenItems.Add(tokenId, ItemPool.Instance.GetTokenItem(tokenId, amount, false));
            }
        }

        /// <summary>
        /// Server array positions 0, 1, 3 and 6 map to token ids 9001, 9002, 9004 and 9007; other
        /// positions are skipped. Positions 3 and 6 are read only when position 1 exists.
        /// ulong.Parse throws on negative or non-numeric text.
        /// </summary>
        public void RefreshServerToken(JsonData jsonData) {
            if (jsonData != null && jsonData.Count > 0) {
                SetTokenAmount(9001, ulong.Parse(jsonData[0].ToString()));
                if (jsonData.Count > 1) {
                    SetTokenAmount(9002, ulong.Parse(jsonData[1].ToString()));
                    if (jsonData.Count > 3) {
                        SetTokenAmount(9004, ulong.Parse(jsonData[3].ToString()));
                    }
                    if (jsonData.Count > 6) {
                        SetTokenAmount(9007, ulong.Parse(jsonData[6].ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// tokenId: GameConst.TokenId
        /// </summary>
        public void ChangeToken(int tokenId) {
            // The caller must invoke this after changing a balance; the setters above do not raise
            // the event.
            if (OnTokenChange != null) {
                OnTokenChange(tokenId);
            }
        }

        #endregion TokenItems

        #region Decode From Server

        /// <summary>
        /// 0->tokens,1->consumables,2->Equipment,3->chests,4->token tips,5->title
        /// </summary>
        /// <param name="jsonData"></param>
        public void AddItemByJson(JsonData jsonData, bool showTip = true) {
            if (jsonData.Count == 0) {
                return;
            }
            RefreshTokenByJson(jsonData[0]);
            TipControl.Instance.ResetItemTipIndex();
            if (jsonData.Count > 1) {
                AddConsumableItemByJson(jsonData[1], showTip);
            }
            if (jsonData.Count > 2) {
                AddEquipmentByJson(jsonData[2], showTip);
            }
            if (jsonData.Count > 3) {
                AddChestItemByJson(jsonData[3], showTip);
            }
            if (jsonData.Count > 4) {
                TipToken(jsonData[4], showTip);
            }
            if (jsonData.Count > 5) {
                AddTitleItemByJson(jsonData[5], showTip);
            }
        }

        /// <summary>
        /// 0->token,1->consumables,2->Equipment,3->time chests,4->token tips,5->title
        /// </summary>
        /// <param name="jsonData"></param>
        public void AddPvPItemByJson(JsonData jsonData, bool showTip = true) {
            if (jsonData.Count == 0) {
                return;
            }

            RefreshTokenByJson(jsonData[0]);
            TipControl.Instance.ResetItemTipIndex();
            if (jsonData.Count > 1) {
                AddConsumableItemByJson(jsonData[1], showTip);
            }
            if (jsonData.Count > 2) {
                AddEquipmentByJson(jsonData[2], showTip);
            }
            if (jsonData.Count > 3) {
                AddTimeChestItemByJson(jsonData[3], showTip);
            }
            if (jsonData.Count > 4) {
                TipToken(jsonData[4], showTip);
            }
            if (jsonData.Count > 5) {
                AddTitleItemByJson(jsonData[5], showTip);
            }
        }

        /// <summary> 
        /// 0->gold,1->diamond,2->exp
        /// </summary>
        private void RefreshTokenByJson(JsonData jsonData) {
            // Position 1 is read whenever the array is non-empty. Position 2 is a pair whose
            // element 1 is passed as the first SetLevelAndExp argument and element 0, parsed as
            // long, as the second.
            if (jsonData != null && jsonData.Count > 0) {
                SetTokenAmount(9001, ulong.Parse(jsonData[0].ToString()));
                SetTokenAmount(9002, ulong.Parse(jsonData[1].ToString()));
                if (jsonData.Count > 2) {
                    PlayerController.Instance.SetLevelAndExp((int)jsonData[2][1], long.Parse(jsonData[2][0].ToString()));
                }
                if (jsonData.Count > 3) {
                    SetTokenAmount(9004, ulong.Parse(jsonData[3].ToString()));
                }
                // Position 6 may be a JSON null, which is skipped rather than parsed.
                if (jsonData.Count > 6 && jsonData[6] != null) {
                    SetTokenAmount(9007, ulong.Parse(jsonData[6].ToString()));
                }
            }
        }

        /// <summary>
        /// Each entry is [itemId, amount]. The tip reads name and quality after the add, so a new
        /// item shows its stored data; a non-positive amount for a new id falls back to a pooled
        /// item.
        /// </summary>
        private void AddConsumableItemByJson(JsonData jsonData, bool showTip = true) {
            if (jsonData != null) {
                for (int i = 0; i < jsonData.Count; i++) {
                    int itemId = (int)jsonData[i][0];
                    int amount = (int)jsonData[i][1];
                    AddConsumableItem(itemId, amount);

                    if (showTip && TipControl.Instance.CanShowItemTip()) {
                        ConsumableItem consumable = GetConsumableItem(itemId);
                        TipControl.Instance.Tip_GetItem(QualityColor.TransToColor(consumable.ItemName, consumable.Quality), amount, false);
                    }
                }
            }
        }

        private void AddEquipmentByJson(JsonData jsonData, bool showTip = true) {
            if (jsonData != null) {
                for (int i = 0; i < jsonData.Count; i++) {
                    // Entry fields are passed to the pool as (element 0, element 3 as int, element
                    // 1 as quality, element 2 unconverted). Each entry creates one equipment.
                    Equipment equipment = ItemPool.Instance.GetEquipment((int)jsonData[i][0], (int)jsonData[i][3], (ItemQuality)(int)jsonData[i][1], jsonData[i][2]);
                    AddEquipment(equipment);
                    if (showTip && TipControl.Instance.CanShowItemTip()) {
                        TipControl.Instance.Tip_GetItem(QualityColor.TransToColor(equipment.ItemName, equipment.Quality), 1, false);
                    }
                }
            }
        }

        private void AddChestItemByJson(JsonData jsonData, bool showTip = true) {
            if (jsonData != null) {
                for (int i = 0; i < jsonData.Count; i++) {
                    int itemId = (int)jsonData[i][0];
                    int amount = (int)jsonData[i][1];
                    // Chests with a positive OpenTime become time chests, one per entry, and
                    // ignore the amount; other chests stack by amount.
                    if (ItemChestConfig.Get(itemId).OpenTime > 0) {
                        AddTimeChestItem(ItemPool.Instance.GeTimeChestItem(itemId));
                    } else {
                        AddChestItem(itemId, amount);
                    }
                    if (showTip && TipControl.Instance.CanShowItemTip()) {
                        // For a time chest this lookup by ItemId misses the synthetic key and uses
                        // the pooled chest for that id, which still supplies the name and quality.
                        ChestItem chest = GetChestItem(itemId);
                        TipControl.Instance.Tip_GetItem(QualityColor.TransToColor(chest.ItemName, chest.Quality), amount, false);
                    }
                }
            }
        }

        /// <summary>
        /// Shows tips only and does not change balances; token amounts are applied from section 0
        /// instead.
        /// </summary>
        private void TipToken(JsonData jsonData, bool showTip = true) {
            if (showTip && jsonData != null) {
                for (int i = 0; i < jsonData.Count; i++) {
                    if (TipControl.Instance.CanShowItemTip()) {
                        ItemTokenConfig itemToken = ItemTokenConfig.Get((int)jsonData[i][0]);
                        TipControl.Instance.Tip_GetItem(QualityColor.TransToColor(itemToken.ItemName, (ItemQuality)itemToken.Grade), long.Parse(jsonData[i][1].ToJson()), false);
                    }
                }
            }
        }

        /// <summary>
        /// One time chest is created per entry, and its tip always shows amount 1.
        /// </summary>
        private void AddTimeChestItemByJson(JsonData jsonData, bool showTip) {
            if (jsonData != null) {
                for (int i = 0; i < jsonData.Count; i++) {
                    int itemId = (int)jsonData[i][0];
                    TimeChestItem timeChestItem = ItemPool.Instance.GeTimeChestItem(itemId);
                    AddTimeChestItem(timeChestItem);
                    if (showTip && TipControl.Instance.CanShowItemTip()) {
                        TipControl.Instance.Tip_GetItem(QualityColor.TransToColor(timeChestItem.ItemName, timeChestItem.Quality), 1, false);
                    }
                }
            }
        }

        private void AddTitleItemByJson(JsonData jsonData, bool showTip) {
            if (jsonData != null) {
                for (int i = 0; i < jsonData.Count; i++) {
                    int itemId = (int)jsonData[i][0];
                    int amount = (int)jsonData[i][1];
                    AddTitleItem(itemId, amount);
                    if (showTip && TipControl.Instance.CanShowItemTip()) {
                        TitleItem title = GetTitleItem(itemId);
                        TipControl.Instance.Tip_GetItem(QualityColor.TransToColor(title.ItemName, title.Quality), amount, false);
                    }
                }
            }
        }

        /// <summary>
        /// Entries carry the item id at position 1 and the amount at position 2, and all of them
        /// are added as consumables.
        /// </summary>
        public void AddMysteryItemByJson(JsonData jsonData, bool showTip = true) {
            if (jsonData != null) {
                for (int i = 0; i < jsonData.Count; i++) {
                    int itemId = (int)jsonData[i][1];
                    int amount = (int)jsonData[i][2];
                    AddConsumableItem(itemId, amount);
                    if (showTip && TipControl.Instance.CanShowItemTip()) {
                        ConsumableItem consumable = GetConsumableItem(itemId);
                        TipControl.Instance.Tip_GetItem(QualityColor.TransToColor(consumable.ItemName, consumable.Quality), amount, false);
                    }
                }
            }
        }

        #endregion Decode From Server
        #region PetExchange
        /// <summary>
        /// Sums consumable amounts per pet whose level is at max, using the pet id from player
        /// data. Items mapping to no pet (id 0 or below) are skipped, and several items for one pet
        /// add up.
        /// </summary>
        public Dictionary<int, int> GetPetDecomposeItems() {
            Dictionary<int, int> result = new Dictionary<int, int>();
            foreach (KeyValuePair<int, ConsumableItem> pair in _consumableItems) {
                int petId = DataManager.Instance.PlayerData.GetPetIdByItem(pair.Value.ItemId);
                if (petId > 0 && DataManager.Instance.PlayerData.IsPetLevelMax(petId)) {
                    if (!result.ContainsKey(petId)) {
                        result.Add(petId, pair.Value.CurrentAmount);
                    } else {
                        result[petId] += pair.Value.CurrentAmount;
                    }
                }
            }

            return result;
        }

        bool PetCanExchange() {
            foreach (KeyValuePair<int, PetExchangeConfig> pair in PetExchangeConfig.GetDictionary()) {
                int[] price = pair.Value.Price;
                // Price holds [itemType, itemId, amount] using GetItemCount's type codes. The
                // first affordable config returns true.
                if (GetItemCount(price[0], price[1]) >= price[2]) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The red dot reflects only whether there is something to decompose, not PetCanExchange.
        /// </summary>
        public bool PetExchangeReddot() {
            return GetPetDecomposeItems().Count > 0;
        }
        #endregion PetExchange
        #region TrumpExchange
        /// <summary>
        /// Same as the pet version, keyed by treasure id with the trump max-level check.
        /// </summary>
        public Dictionary<int, int> GetTrumpDecomposeItems() {
            Dictionary<int, int> result = new Dictionary<int, int>();
            foreach (KeyValuePair<int, ConsumableItem> pair in _consumableItems) {
                int treasureId = DataManager.Instance.PlayerData.GetTreasureIdByItem(pair.Value.ItemId);
                if (treasureId > 0 && DataManager.Instance.PlayerData.IsTrumpLevelMax(treasureId)) {
                    if (!result.ContainsKey(treasureId)) {
                        result.Add(treasureId, pair.Value.CurrentAmount);
                    } else {
                        result[treasureId] += pair.Value.CurrentAmount;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same rule as PetCanExchange, applied to TrumpExchangeConfig prices.
        /// </summary>
        bool TrumpCanExchange() {
            foreach (KeyValuePair<int, TrumpExchangeConfig> pair in TrumpExchangeConfig.GetDictionary()) {
                int[] price = pair.Value.Price;
                if (GetItemCount(price[0], price[1]) >= price[2]) {
                    return true;
                }
            }
            return false;
        }

        public bool TrumpExchangeReddot() {
            return GetTrumpDecomposeItems().Count > 0;
        }
        #endregion TrumpExchange
        #region TittleExchange
        /// <summary>
        /// Collects titles whose active level is at least the configured MaxLevel, then returns the
        /// stored amount of each such title that is held.
        /// </summary>
        public Dictionary<int, int> GetTittleDecomposeItems() {
            Dictionary<int, int> result = new Dictionary<int, int>();
            List<int> tittleIds = new List<int>();
            foreach(KeyValuePair<int, ObscuredInt> pair in DataManager.Instance.PlayerData.ActiveTitlesLevel){
                if ((int)pair.Value >= ItemTitleConfig.Get(pair.Key).MaxLevel){
                        tittleIds.Add(pair.Key);
                }
            }
            if (tittleIds.Count > 0) {
                foreach (KeyValuePair<int, TitleItem> pair in _titleItems) {
                    if (tittleIds.Contains(pair.Key)) {
                        if (!result.ContainsKey(pair.Key)) {
                            result.Add(pair.Key, pair.Value.CurrentAmount);
                        } else {
                            result[pair.Key] += pair.Value.CurrentAmount;
                        }
                    }
                    
                }
            }
           

            return result;
        }


        /// <summary>
        /// True when at least one max-level title has stored items.
        /// </summary>
        public bool TittleExchangeReddot() {
            return GetTittleDecomposeItems().Count > 0;
        }
        #endregion TittleExchange

    }
}
