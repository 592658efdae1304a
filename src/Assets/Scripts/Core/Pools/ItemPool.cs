/*
 * Keeps one object pool per item kind, so item objects are reused rather than allocated for each
 * grant or drop. Every public getter takes an object from its pool, passes the caller's arguments
 * to that object's Init and returns whatever Init returns. The matching Recycle method hands the
 * object back to the same pool. Init must run before any getter or Recycle call, because every
 * pool field is null until then. Pool sizes come from the inventory capacity and the counts given
 * to Init, each raised to a minimum.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;


namespace Assets.Scripts.Core.Pools
{
    public class ItemPool : SingletonObject<ItemPool>
    {
        ObjectPool<Equipment> _equipmentPool;
        private ObjectPool<ConsumableItem> _consumableItemPool;
        private ObjectPool<ChestItem> _chestItemPool;
        private ObjectPool<TimeChestItem> _timeChestPool;
        private ObjectPool<TitleItem> _titleItemPool;

        private ObjectPool<TokenItem> _tokenItemPool;
        private ObjectPool<PlayerSpecialRing> _specialRingPool;
        private ObjectPool<CoinItem> _coinItemPool;
        private ObjectPool<DiamondItem> _diamondItemPool;

        /// <summary>
        /// Guards Init so only the first call builds the pools; later calls return at once, and any
        /// counts they pass are ignored.
        /// </summary>
        private bool _isInit;

        public void Init(int chestCount, int consumableCount, int titleCount)
        {
            if (_isInit) return;
            _isInit = true;
            // Equipment sizing uses the player's inventory capacity with a floor of 64, so a
            // capacity of 40 still gives 64.
            var pro = Mathf.Max(64, (int)DataManager.Instance.PlayerData.InventoryCapacity);
            // Because + binds tighter than >>, the first argument is (pro + pro) >> 1, which
            // equals pro; with pro at 64 both arguments are 64. The consumable, chest and title
            // pools use the same form.
            _equipmentPool = new ObjectPool<Equipment>(pro + pro >> 1, pro);
            // Consumable, chest and title sizes come from the counts passed to Init, with floors
            // of 32, 32 and 8.
            pro = Mathf.Max(32, consumableCount);
            _consumableItemPool = new ObjectPool<ConsumableItem>(pro + pro >> 1, pro);
            pro = Mathf.Max(32, chestCount);
            _chestItemPool = new ObjectPool<ChestItem>(pro + pro >> 1, pro);
            pro = Mathf.Max(8, titleCount);
            _titleItemPool = new ObjectPool<TitleItem>(pro + pro >> 1, pro);
            pro = 8;
            // Time chests get fixed sizes of 8 and 8 >> 1, which is 4.
            _timeChestPool = new ObjectPool<TimeChestItem>(pro, pro >> 1);
            pro = 8;
            // The token pool gets 8 and 1, and the ring, coin and diamond pools get fixed sizes of
            // 16 and 8.
            _tokenItemPool = new ObjectPool<TokenItem>(pro, 1);
            _specialRingPool = new ObjectPool<PlayerSpecialRing>(16, 8);
            _coinItemPool = new ObjectPool<CoinItem>(16, 8);
            _diamondItemPool = new ObjectPool<DiamondItem>(16, 8);  
        }

        #region 装备物品

        public Equipment GetEquipment()
        {
            return _equipmentPool.GetObject();
        }

        /// <summary>
        /// Each overload below takes a pooled Equipment and forwards its arguments to the matching
        /// Equipment.Init overload.
        /// </summary>
        public Equipment GetEquipment(JsonData jsonData)
        {
            return GetEquipment().Init(jsonData);
        }

        public Equipment GetEquipment(int itemId, int databaseId, ItemQuality quality, JsonData attributeJsonData)
        {
            return GetEquipment().Init(itemId, databaseId, quality, attributeJsonData);
        }

        public Equipment GetEquipment(int itemId, ItemQuality itemQuality)
        {
            return GetEquipment().Init(itemId, itemQuality);
        }
         
        public Equipment GetEquipment(int itemId, ItemQuality itemQuality, JsonData jsonData)
        {
            return GetEquipment().Init(itemId, itemQuality, jsonData);
        }

        /// <summary>
        /// Nothing here checks that the object came from this pool or has not already been
        /// recycled; the call goes straight to the pool.
        /// </summary>
        public void RecycleEquipment(Equipment equipment)
        {
            _equipmentPool.Recycle(equipment);
        }

        #endregion

        #region 消耗道具
        /// <summary>
        /// 设置物品类型私有，客户端不该了解详细的消耗道具分类
        /// 详细的消耗道具分类由配置表获取
        /// </summary>
        private ConsumableItem GetConsumableItem()
        {
            return _consumableItemPool.GetObject();
        }
        public ConsumableItem GetConsumableItem(int itemId,int amount)
        {
            return GetConsumableItem().Init(itemId,amount);
        }

        public void RecycleComsuableItem(ConsumableItem consumableItem)
        {
            _consumableItemPool.Recycle(consumableItem);
        } 
        #endregion

        #region 宝箱

        private ChestItem GetChestItem()
        {
            return _chestItemPool.GetObject();
        }
        public ChestItem GetChestItem(int itemId, int amount)
        {
            return GetChestItem().Init(itemId, amount);
        }

        public void RecycleChestItem(ChestItem chestItem)
        {
            _chestItemPool.Recycle(chestItem);
        }  

        #endregion  

        #region 限时宝箱

        private TimeChestItem GeTimeChestItem()
        {
            return _timeChestPool.GetObject();
        }

        /// <summary>
        /// Reads the open time from the chest config entry for this item, so itemId must exist in
        /// ItemChestConfig. The two-argument overload lets the caller supply the time instead.
        /// </summary>
        public TimeChestItem GeTimeChestItem(int itemId)
        {
            return GeTimeChestItem().Init(itemId, ItemChestConfig.Get(itemId).OpenTime);
        }

        public TimeChestItem GeTimeChestItem(int itemId,int time)
        {
            return GeTimeChestItem().Init(itemId, time);
        }

        public void RecycleTimeChestItem(TimeChestItem timeChestItem)
        {
            _timeChestPool.Recycle(timeChestItem);
        }
        #endregion
        #region 称号

        private TitleItem GetTitleItem()
        {
            return _titleItemPool.GetObject();
        }

        public TitleItem GetTitleItem(int itemId, int amount)
        {
            return GetTitleItem().Init(itemId, amount);
        }

        public void RecycleTitleItem(TitleItem titleItem)
        {
            _titleItemPool.Recycle(titleItem);
        }
        #endregion

        #region token
        private TokenItem GetTokenItem()
        {
            return _tokenItemPool.GetObject();
        }
        /// <summary>
        /// free defaults to true, so callers that omit it get a free token. amount is a ulong here,
        /// unlike the int amounts used for consumables and chests.
        /// </summary>
        public TokenItem GetTokenItem(int itemId, ulong amount, bool free = true)
        {
            return GetTokenItem().Init(itemId, amount, free);
        }
        public void RecycleTokenItem(TokenItem tokenItem)
        {
            _tokenItemPool.Recycle(tokenItem);
        }
        #endregion
        #region 转生戒指装备

        private PlayerSpecialRing GetPlayerSpecialRing()
        {
            return _specialRingPool.GetObject();
        }

        /// <summary>
        /// The level arrives as an ObscuredByte and is passed to Init as that type.
        /// </summary>
        public PlayerSpecialRing GetPlayerSpecialRing(SpecialRingType type, ObscuredByte level)
        {
            return GetPlayerSpecialRing().Init(type, level);
        }

        public void RecyclePlayerSpecialRing(PlayerSpecialRing playerSpecialRing)
        {
            _specialRingPool.Recycle(playerSpecialRing);
        }
        #endregion
        #region 金币
        private CoinItem GetCoinItem()
        {
            return _coinItemPool.GetObject();
        }
        /// <summary>
        /// Coins take a ulong amount, while diamonds below take an int.
        /// </summary>
        public CoinItem GetCoinItem(ulong amount)
        {
            return GetCoinItem().Init(amount);
        }
        public void RecycleCoinItem(CoinItem coinItem)
        {
            _coinItemPool.Recycle(coinItem);
        }
        #endregion       
        #region 钻石
        private DiamondItem GetDiamondItem()
        {
            return _diamondItemPool.GetObject();
        }
        public DiamondItem GetDiamondItem(int amount)
        {
            return GetDiamondItem().Init(amount);
        }
        public void RecycleDiamondItem(DiamondItem diamondItem)
        {
            _diamondItemPool.Recycle(diamondItem);
        }
        #endregion
    }



}
