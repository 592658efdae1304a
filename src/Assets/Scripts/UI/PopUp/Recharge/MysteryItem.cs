/*
 * Fills one mystery shop entry from a MysteryData and forwards its clicks to the mystery shop
 * form. Init looks up that form once and caches it. It then writes the name, skill description and
 * both prices, and hands the contents, level limit and sold-out flag to the given
 * MysteryItemCover. Finally it activates the entry and shows or clears a trump icon depending on
 * Type. OnClick routes by the clicked object's name to the form's detail or buy handler.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.PopUp.Trump;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Recharge {
    public class MysteryItem : MonoBehaviour {
        [SerializeField]
        private MysteryType _itemType;
        [SerializeField]
        private Text _itemName;
        [SerializeField]
        private Text _itemDescibe;
        [SerializeField]
        private Text _originPrice;
        [SerializeField]
        private Text _price;
        [SerializeField]
        private TrumpHub _trumpIcon;

        private UIMysteryShopForm _parentForm;

        public MysteryData _mysteryData;

        public void Init(MysteryData mysteryData, MysteryItemCover mysteryItemCover) {
            // The form lookup happens only once per item. The cast expects the form registered
            // under that id to be a UIMysteryShopForm.
            if (_parentForm == null) {
                _parentForm = (UIMysteryShopForm) MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMysteryShopForm);
            }
            _mysteryData = mysteryData;
            _itemName.text = _mysteryData.MysteryStoreData.Name;
            _itemDescibe.text = _mysteryData.MysteryStoreData.SkillDesc;
            _originPrice.text = string.Format(GameConst.StringOriginPrice, _mysteryData.MysteryStoreData.OriPrice);
            _price.text = string.Format(GameConst.StringRMB, _mysteryData.MysteryStoreData.Price);
            mysteryItemCover.SetMysteryDes(_mysteryData.MysteryStoreData.Contents);
            // The limit marker shows while the player's level is below LevelLimit, so level 9
            // against a limit of 10 shows it.
            mysteryItemCover.SetLimitVisible(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel < mysteryData.MysteryStoreData.LevelLimit, mysteryData.MysteryStoreData.LevelLimit);
            mysteryItemCover.SetSoldOutVisible(mysteryData.SoldOut);
            gameObject.SetActive(true);

            // Non-trump entries clear the icon so a reused item does not keep the previous entry's
            // trump.
            if (mysteryData.Type == MysteryType.Trump) {
                _trumpIcon.SetTrump(mysteryData.MysteryStoreData.TypeId);
            }
            else {
                _trumpIcon.ClearChild();
            }
        }

        public void OnClick(GameObject go) {
            // Clicks before the first Init are ignored because no form is cached yet.
            if (_parentForm == null) {
                return;
            }
            switch (go.name) {
                case "Image_BGBtn":
                    _parentForm.ShowItemDetail(this);
                    break;
                case "Button":
                    // A buy with no data assigned is dropped rather than passed to the form.
                    if (_mysteryData != null) {
                        _parentForm.ButtonBuyOnClick(_mysteryData);
                    }
                    break;
            }
        }

        public void Recycle() {
            _trumpIcon.ClearChild();
        }
    }
}
