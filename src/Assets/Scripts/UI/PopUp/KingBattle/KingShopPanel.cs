/*
 * Pages through every KingShopConfig entry, nine to a page, and fills reusable KingShopItem rows.
 * It also shows the player's balance of token 9007. Init counts the entries and works out the page
 * total. Setting CurrentPage redraws the page, and Show sets page 1 the first time after Recycle.
 * Rows call back into the panel to lock touch, open the obtain form and refresh the balance.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Tools;
using LitJson;
using UnityEngine;
using Assets.Scripts.General;
using UnityEngine.UI;


namespace Assets.Scripts.UI.PopUp.KingBattle
{
    public class KingShopPanel : CacheGameObjectMonoBehaviour
    {
        [SerializeField] private GameObject _leftArrow;
        [SerializeField] private GameObject _rightArrow;
        [SerializeField] private Text _pageText;
        [SerializeField] private Text _currentNum;
        [SerializeField] private KingShopItem _item;
        [SerializeField] private Transform _itemParent;
        private int totalPage;
        private int currentPage;
        private int totalCount;
        /// <summary>
        /// Page size. It sets both the page count and each page's offset.
        /// </summary>
        const int itemNumPerPage = 9;
        private UIKingBattleForm _parentForm;
        /// <summary>
        /// Row pool. Init puts the template first, and RefreshPageItems instantiates more rows when
        /// needed.
        /// </summary>
        private readonly List<KingShopItem> _shopItems = new List<KingShopItem>(9);
        private readonly List<KingShopConfig> _itemDatas = new List<KingShopConfig>(9);

        private bool isInit;
        /// <summary>
        /// Every set redraws the page. Page bounds are kept only by hiding the arrows on the first
        /// and last page.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                currentPage = value; 
                RefreshPageItems();
            }
        }

        /// <summary>
        /// Must run before Show, because RefreshPageItems relies on totalCount and totalPage.
        /// </summary>
        public void Init()
        {
            _shopItems.Add(_item);
            totalCount = KingShopConfig.GetDictionary().Count;
            // Rounds up. With 20 entries, 20 % 9 = 2, so there are 3 pages; with 18 entries there
            // are 2.
            totalPage = totalCount%itemNumPerPage == 0 ? totalCount/itemNumPerPage : totalCount/itemNumPerPage + 1;
        }

        /// <summary>
        /// The balance is refreshed on every Show, but the page resets only the first time after
        /// Recycle.
        /// </summary>
        public void Show(UIKingBattleForm form)
        {
            _parentForm = form;
            if (!isInit)
            {
                CurrentPage = 1;
                isInit = true;
            }
            RefreshWorship();
        }

        

        /// <summary>
        /// Returns every row's icon to the pool. The rows stay in the list for reuse, and the next
        /// Show goes back to page 1.
        /// </summary>
        public void Recycle()
        {
            for (int i = 0; i < _shopItems.Count; i++)
            {
                _shopItems[i].Recycle();
            }
            isInit = false;
        }

        private void RefreshPageItems()
        {
            _pageText.text = currentPage + "/" + totalPage;
            _leftArrow.SetActive(currentPage>1);
            _rightArrow.SetActive(currentPage<totalPage);

            _itemDatas.Clear();

            // Only the last page can be short. With 20 entries on page 3, index is 18 and 27 > 20,
            // so count is 20 - 18 = 2.
            int index = (currentPage - 1)*itemNumPerPage;
            int count = currentPage*itemNumPerPage>totalCount ? totalCount - index: itemNumPerPage; 

            // Entries are taken in GetValues order, so row positions follow that order.
            KingShopConfig[] configs = KingShopConfig.GetValues();

            for (int i = 0; i < count; i++)
            {
                _itemDatas.Add(configs[index + i]);
            }
            //刷新
            for (int i = _shopItems.Count; i < count;i++ )
            {
                _shopItems.Add(Instantiate(_item, _itemParent) as KingShopItem);
            }

            for (int i = count; i < _shopItems.Count; i++)
            {
                _shopItems[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < count; i++)
            {
                _shopItems[i].Init(index+i,_itemDatas[i].Id, this);
            }
        }

        /// <summary>
        /// Dispatches on the clicked button's GameObject name. Any other name is ignored.
        /// </summary>
        public void OnClick(GameObject button)
        {
            switch (button.name)
            {
                //left or right
                case "Left":
                    CurrentPage -= 1;
                    break;
                case "Right":
                    CurrentPage += 1;
                    break;
                //worship +
                case "AddCoin":
                    BuyWorship();
                    break;
            }
        }

        //无法购买这些item的时候购买辉煌之证
        public void BuyWorship()
        {
            // Opens the obtain form for token 9007 so the player can get more.
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, new object[]
				{
					ItemTransformer.TransformItem(4,9007,1)
				});
        }

        public void RefreshWorship()
        {
            _currentNum.text = NumberFormater.FormatNumber(MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount(9007));
        }

        /// <summary>
        /// The next two methods let shop rows lock and unlock the parent form's touch without
        /// holding a reference to it.
        /// </summary>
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
