/*
 * Shows the arena shop as pages of up to nine entries. Show fetches the shop list from the server,
 * and only does so again after Recycle clears isInit. The reply is cached as JSON entries and the
 * page count is computed. Setting CurrentPage redraws the page, reusing or instantiating item
 * slots from the template and initializing each slot with its entry's index, id and stock. Items
 * write stock changes back through RefreshInventory and route touch locking and token refreshes
 * through this panel to its parent form.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.ServerArena
{
    public class ServerArenaShopPanel : MonoBehaviour
    {
        [SerializeField] private GameObject _leftArrow;
        [SerializeField] private GameObject _rightArrow;
        [SerializeField] private Text _pageText;

        [SerializeField] private Text _currentNum;
        [SerializeField] private ServerArenaShopItem _item;
        [SerializeField] private Transform _itemParent;
        private int totalPage = 0;
        private int currentPage = 0;
        private int totalCount = 0;
        private const int itemNumPerPage = 9;
        /// <summary>
        /// Slot pool in which the template _item becomes slot 0 through Init, so Init must run
        /// before the first page is drawn.
        /// </summary>
        private List<ServerArenaShopItem> _shopItems = new List<ServerArenaShopItem>(itemNumPerPage);
        private List<JsonData> _itemDatas = new List<JsonData>(itemNumPerPage);
        private BaseForm _parentForm;
        private bool isInit = false;

        public int CurrentPage
        {
            get { return currentPage; }
            // Every assignment redraws the page, and the value is not clamped here. The arrow
            // buttons that change it are hidden at the first and last page.
            set
            {
                currentPage = value;
                RefreshPageItems();
            }
        }

        public void Init()
        {
            _shopItems.Add(_item);
        }

        public void Show(BaseForm form)
        {
            _parentForm = form;
            if (!isInit)
            {
                _parentForm.DisableFormTouch();
                // Touch stays disabled until KingShopInfoServerBack re-enables it, whether the
                // reply succeeds or fails.
                ConnectServer.Instance.GetKingShopInfo(KingShopInfoServerBack);
            }
            RefreshWorship();

        }

        /// <summary>
        /// Cached server entries; as read in RefreshPageItems, entry [0] is the config id and entry
        /// [3] is the remaining stock.
        /// </summary>
        private readonly List<JsonData> _itemInventorys = new List<JsonData>();
        private void KingShopInfoServerBack(int code, JsonData data)
        {
            _parentForm.EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.KingWeaponErrorTips(code);
                return;
            }

            _itemInventorys.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                _itemInventorys.Add(data[i]);
            }
            totalCount = _itemInventorys.Count;
            // Ceiling division: 20 entries give 20 % 9 = 2, so 20 / 9 + 1 = 3 pages, while 18
            // entries give exactly 2.
            totalPage = totalCount % itemNumPerPage == 0 ? totalCount / itemNumPerPage : totalCount / itemNumPerPage + 1;
            CurrentPage = 1;
            // isInit is set only after a successful reply, so an error lets the next Show retry
            // the fetch.
            isInit = true;

        }

        public void Recycle()
        {
            for (int i = 0; i < _shopItems.Count; i++)
            {
                _shopItems[i].Recycle();
            }
            // Clearing the flag makes the next Show fetch the list again.
            isInit = false;
        }


        private void RefreshPageItems()
        {
            _pageText.text = currentPage + "/" + totalPage;
            _leftArrow.SetActive(currentPage > 1);
            _rightArrow.SetActive(currentPage < totalPage);
            _itemDatas.Clear();

            var startItemIndex = (currentPage - 1)*itemNumPerPage;

            // The last page holds the remainder. With 20 entries, page 3 starts at 18 and 27 > 20,
            // so it holds 20 - 18 = 2 items, while earlier pages hold nine.
            var currentItemCount = (currentPage*itemNumPerPage > totalCount) ? (totalCount - startItemIndex) : 9;
            for (int i = 0; i < currentItemCount; i++)
            {
                _itemDatas.Add(_itemInventorys[startItemIndex + i]);
            }
            // Slots only grow; slots beyond this page's count are hidden below, and Init
            // reactivates the ones in use.
            for (int i = _shopItems.Count; i < currentItemCount; i++)
            {
                _shopItems.Add(Instantiate(_item, _itemParent));
            }

            for (int i = currentItemCount; i < _shopItems.Count; i++)
            {
                _shopItems[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < currentItemCount; i++)
            {
                // The absolute index is passed so RefreshInventory can later find the cached
                // entry.
                _shopItems[i].Init(startItemIndex + i,(int)_itemDatas[i][0],(int)_itemDatas[i][3], this);
            }
        }

        public void OnClick(GameObject button)
        {
            // Dispatches on the clicked GameObject's name, and any other name does nothing.
            switch (button.name)
            {
                case "Left":
                    CurrentPage--;
                    break;
                case "Right":
                    CurrentPage++;
                    break;
                case "AddCoin":
                    BuyWorship(9002);
                    break;
            }

        }

        public void BuyWorship(int tokenId)
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm,new object[]{ItemTransformer.TransformItem(4, tokenId, 1)});
        }

        public void RefreshInventory(int index, int inventory)
        {
            // Overwrites the cached stock, so a later redraw of this page passes the updated value
            // to Init.
            _itemInventorys[index][3] = inventory;
        }

        public void RefreshWorship()
        {
            // Shows the amount of the same token id that the AddCoin button opens the obtain form
            // for.
            _currentNum.text = NumberFormater.FormatNumber(MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount(9002));
        }

        public void DisableFormTouch()
        {
            _parentForm.DisableFormTouch();
        }

        public void EnableFormTouch()
        {
            _parentForm.EnableFormTouch();
        }

    }
}
