using Assets.Scripts.Core.Manager;
using UnityEngine;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.Core.Player;

namespace Assets.Scripts.Core.Items
{
    //物品基础类
    public abstract class BaseItem
    {
        //物品ID
        public int ItemId;

        //物品Icon图
        public int ItemIconId;

        //物品名
        public string ItemName;

        //物品的品质
        public ItemQuality Quality = ItemQuality.Normal;

        //物品简介
        public string Discribe;

        //是否能够在商店中获取
        public bool IsInShop;

        //获取方式
        public int[] Obtains;
        /// <summary>
        /// 物品名展示
        /// </summary>
        /// <returns></returns>
        public virtual string GetItemName()
        {
            // Subclasses may override this to change how the name is shown; the default is the raw
            // ItemName.
            return ItemName;
        }

        /// <summary>
        /// 物品的品质颜色
        /// </summary>
        /// <returns></returns>
        public Color GetColor()
        {
            // Color and sprite both follow Quality, which stays Normal unless a subclass sets it.
            return QualityColor.GetColor(Quality);
        }

        /// <summary>
        /// 物品品质底图
        /// </summary>
        /// <returns></returns>
        public Sprite GetQualitySprite()
        {
            return SpriteManager.Instance.GetQualitySprite(Quality);
        }

        /// <summary>
        /// 物品展示的 数值
        /// </summary>
        /// <returns></returns>
        public abstract string GetAmountText();

        /// <summary>
        /// 物品名头部展示
        /// </summary>
        /// <returns></returns>
        public abstract string GetLevelText();

        /// <summary>
        /// 商店中
        /// </summary>
        /// <returns></returns>
        public abstract string GetShopText();

        /// <summary>
        /// 信息栏中
        /// </summary>
        /// <returns></returns>
        public abstract string GetCustomText();

        /// <summary>
        /// 查看物品
        /// </summary>
        /// <returns></returns>
        public abstract void ShowOnForm(ShowType showType, bool b = false);

        /// <summary>
        /// 品质名
        /// </summary>
        /// <returns></returns>
        public string GetQualityName()
        {
            // The quality enum's integer value is the key into EquipmentQualityConfig for every
            // item kind.
            return EquipmentQualityConfig.Get((int)Quality).QualityName;
        }

        /// <summary>
        /// 回收物品
        /// </summary>
        public abstract void Recycle();

        /// <summary>
        /// 尝试回收物品
        /// </summary>
        public abstract void TryRecycle();

        /// <summary>
        /// 判断红点是否显示
        /// </summary>
        public virtual bool IsRedDotActive()
        {
            // No red dot unless a subclass overrides this.
            return false;
        }

        /// <summary>
        /// 获得携带者职业
        /// </summary>
        /// <returns></returns>
        public virtual Occupation GetOccupation()
        {
            // None means the item is not bound to an occupation unless a subclass overrides this.
            return Occupation.None;
        }
    }
}
