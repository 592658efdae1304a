/*
 * Fills a title info card. Base power is graded from BaseAttribute, and max power from base plus
 * AddAttribute scaled by MaxLevel. The card also shows the obtain text, the name, and either the
 * owned amount or a not-active label. The icon's stencil material follows whether the player has
 * the title active. Recycle puts back the active material on inactive icons before the icon is
 * pooled.
 */
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.General;
using Assets.Scripts.UI.Customs;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PlayerTitle
{
    public class TitleIcon : MonoBehaviour
    {
        [SerializeField] private PureItemIcon _itemIcon;
        [SerializeField] private Text _defaultGradText;
        [SerializeField] private Text _maxGradText;
        [SerializeField] private Text _discribeText;
        [SerializeField] private Text _nameText;
        [SerializeField] private Text _amounText;
        [SerializeField] private Text _amountPreText;

        [HideInInspector] public bool IsActive;

        #region private Members

        private TitleItem _titleItem;

        #endregion

        public void Init(BaseItem item)
        {
            _itemIcon.Init(item);
            // Init expects a TitleItem; the attribute reads below go through _titleItem.
            _titleItem = item as TitleItem;
            var attr = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(_titleItem.BaseAttribute);
            _defaultGradText.text = GameConst.StringBaseCombatePowerTextPre +
                                    GradeManager.GradeCombatArritbute(attr);
            var attr2 = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(_titleItem.AddAttribute);
            // attr becomes base plus AddAttribute scaled by MaxLevel, so the max text grades the
            // fully leveled title.
            attr.CombineAttribute(attr2 * (int) _titleItem.MaxLevel);
            _maxGradText.text = GameConst.StringMaxCombatePowerTextPre + GradeManager.GradeCombatArritbute(attr);
            // Both pooled attributes are recycled after grading.
            attr.Recycle();
            attr2.Recycle();
            _discribeText.text = GameConst.StringObtainTextPre + _titleItem.GetDiscribe;
            _nameText.text = _titleItem.GetItemName();
            IsActive = DataManager.Instance.PlayerData.ActiveTitleKeys.Contains(item.ItemId);
            if (IsActive)
            {
                _amounText.text = item.GetAmountText();
            }
            _amounText.gameObject.SetActive(IsActive);
            // The stencil material is chosen by IsActive, giving active and inactive icons
            // different looks.
            _itemIcon.SetIconAndQualityMaterial(MaterialManager.Instance.GetStencilMaterial(IsActive));
            _amountPreText.text = IsActive ? GameConst.StringHas + ":" : GameConst.StringConstNotActive;
        }

        public void Recycle()
        {
            if (!IsActive)
            {
                // Inactive icons get the active material back so the pooled icon does not keep the
                // inactive look.
                _itemIcon.SetIconAndQualityMaterial(MaterialManager.Instance.GetStencilMaterial(true));
            }
            _itemIcon.RecycleItemIcon(true);
            _titleItem = null;
        }
    }
}
