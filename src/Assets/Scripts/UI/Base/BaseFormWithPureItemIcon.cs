/*
 * Gives a form one PureItemIcon that subclasses fill through SetItem; the icon is recycled
 * whenever the form hides.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.UI.Customs;
using UnityEngine;

namespace Assets.Scripts.UI.Base
{
    /// <summary>
    /// 显示一个物品图标的窗体（物品信息、购买等）
    /// </summary>
    public class BaseFormWithPureItemIcon : BaseForm
    {
        [SerializeField]
        private PureItemIcon _pureItemIcon;

        /// <summary>
        /// 显示物品图标
        /// </summary>
        protected void SetItem(BaseItem item)
        {
            _pureItemIcon.Init(item);
        }

        /// <summary>
        /// 回收物品图标及物品
        /// </summary>
        protected void RecycleItem()
        {
            // Passes true, unlike OnFormHide, which uses the default argument.
            _pureItemIcon.RecycleItemIcon(true);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            _pureItemIcon.RecycleItemIcon();
        }
    }
}
