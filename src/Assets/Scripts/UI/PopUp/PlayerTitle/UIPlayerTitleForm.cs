/*
 * Runs the player title screen with three tabs: the worn main title with the player model, a list
 * of title bars, and an inventory grid of title icons. OnTabChange is the single switch: it first
 * recycles the widgets of the tab being left, then shows and fills the new one. The list and
 * inventory tabs grow one shared pool each, built by cloning a template widget that stays at index
 * 0, and they hide the spare entries. When another form covers this one (change, strengthen or
 * decompose forms), OnFormCover hides the current tab's visuals. OnFormDiscover then rebuilds that
 * tab and refreshes the red dots, since the covering form may have changed the data.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PlayerTitle
{
    public class UIPlayerTitleForm : BaseFormWithHelp
    {
        [SerializeField] private GameObject        _intensityRedDot;
        [SerializeField] private GameObject        _modelImage;
        [SerializeField] private GameObject        _decomposeRedDot;

        /// <summary>
        /// Toggle used to select the main-title tab on show and hide.
        /// </summary>
        [SerializeField][Header("MainTitle")]
        private PlayerTitleToggle _mainTitleToggle;  //当前
        [SerializeField] private GameObject        _replaceButtonGameObject;
        [SerializeField] private TitleHub          _titleHub;
        [SerializeField] private Text              _tipText;
        [SerializeField] private Text              _atrributeText1;
        [SerializeField] private Text              _atrributeText2;

        [Space(10)]
        [SerializeField] [Header("TitleList")]
        private PlayerTitleToggle _titleListToggle;
        /// <summary>
        /// Template bar; it is also the first pooled entry, and clones are placed under its parent.
        /// </summary>
        [SerializeField] private TitleBar          _titleBar;
        private List<TitleBar>                     _titleBars;
        [SerializeField] private ScrollRect        _titleScrollRect;
        [SerializeField] private GridLayoutGroup   _gridLayoutGroup;//4列 
        [SerializeField] private GameObject        _noActiveTitleGameObject;
                     
        [Space(10)]      
        [SerializeField] [Header("TitleInventory")]
        private TitleIcon         _titleIcon;
        private List<TitleIcon>                    _titleIcons;
        [SerializeField] private ScrollRect        _inventoryScrollRect;
        [SerializeField] private GridLayoutGroup   _inventoryGrid;//4列 
        [SerializeField] private GameObject        _noTitleGameObject;

        /// <summary>
        /// The tab currently shown; OnTabChange reads it before overwriting it to know which pool
        /// to recycle.
        /// </summary>
        private TitleTap _currenTitleTap;
        /// <summary>
        /// Title ids shown in the inventory tab, owned ones first; rebuilt by each
        /// GenerateTitleIcon call.
        /// </summary>
        private List<int> _showKeys = new List<int>();
        private List<PlayerTittleData> _playerTittleDatas;

        public override void Init()
        {
            base.Init();
            // Templates are added first so that pool index i always matches display slot i.
            _titleBars = new List<TitleBar>(10);
            _titleBars.Add(_titleBar);
            _titleIcons = new List<TitleIcon>(MonoBehaviourSingleton<InventoryManager>.Instance.GetTitleItemsCount() + 8);
            _titleIcons.Add(_titleIcon);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // Player 0's role data is shown in a display pose; OnFormHide destroys the model
            // again.
            MonoBehaviourSingleton<ModelMaker>.Instance.ShowModel(MonoBehaviourSingleton<PlayerController>.Instance.GetPlayer(0).RoleData, DarkAnimationState.ShowPose2, false);
            _mainTitleToggle.OnToggleChange(TitleTap.MainTitle);
            ShowDecomposeReddot();
            CheckIntensityDot();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            MonoBehaviourSingleton<ModelMaker>.Instance.DestroyModel();
            _modelImage.SetActive(false);
            // Resets the tab to the main title so the form starts there the next time it is shown.
            _mainTitleToggle.OnToggleChange(TitleTap.MainTitle);
            _titleHub.CacheGameObject.SetActive(false);
            _titleHub.ClearChild();
            RecycleTitleBar();
            RecycleTitleIcon();
        }

        private void ShowDecomposeReddot()
        {
            _decomposeRedDot.SetActive(MonoBehaviourSingleton<InventoryManager>.Instance.TittleExchangeReddot());
        }

        private void RecycleTitleBar()
        {
            for (int i = 0; i < _titleBars.Count; i++)
            {
                _titleBars[i].Recycle();
            }
        }

        private void RecycleTitleIcon()
        {
            for (int i = 0; i < _titleIcons.Count; i++)
            {
                _titleIcons[i].Recycle();
            }
        }

        public override void OnFormCover()
        {
            base.OnFormCover();
            // Only the main-title and list tabs hide anything; the inventory tab keeps its grid as
            // it is.
            switch (_currenTitleTap)
            {
                case TitleTap.MainTitle:
                    _titleHub.CacheGameObject.SetActive(false);  //隐藏假人
                    _modelImage.SetActive(false);                //隐藏地图
                    break;
                case TitleTap.TitleList:
                    _titleScrollRect.gameObject.SetActive(false);
                    break;
                case TitleTap.TitleInventory:
                    break;
                default:
                    break;
            }
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            switch (_currenTitleTap)
            {
                case TitleTap.MainTitle:
                    _titleHub.CacheGameObject.SetActive(true);  //显示假人
                    _modelImage.SetActive(true);                //显示地图
                    // The covering form may have replaced the worn title, so it is rebuilt rather
                    // than just shown again.
                    RefreshMainTitle();
                    break;
                case TitleTap.TitleList:
                    _titleScrollRect.gameObject.SetActive(true);
                    CheckIntensityDot();
                    // Rebuilds the list, because a strengthen form may have changed levels or sort
                    // order.
                    RefreshTitleBars();
                    break;
                case TitleTap.TitleInventory:
                    break;
                default:
                    break;
            }

            ShowDecomposeReddot();
        }

        private void CheckIntensityDot()
        {
            _intensityRedDot.SetActive(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.HasNewOrCanIntensityTitle());
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Replace":
                    // With no title worn (id 0), active titles open the change form, otherwise
                    // unactivated titles jump to the list tab, otherwise a tip says there are
                    // none. When a title is worn, the change form always opens.
                    if ((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.MainTitleId == 0)
                    {
                        if(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.HasActiveTitle())
                        {
                            ShowForm(UIFormId.UIChangeTitleForm);
                        }
                        else if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.HasDisActiveTitle())
                        {
                            _titleListToggle.OnToggleChange(TitleTap.TitleList);
                        }
                        else
                        {
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringHasNoActiveTitle, true);
                        }
                    }
                    else
                    {
                        ShowForm(UIFormId.UIChangeTitleForm);
                    }
                    break;
                case "Disenchant":
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIDecomposeForm, Pet.DecomposeType.Tittle);
                    break;
                default:
                    break;
            }
        }

        public void OnTabChange(TitleTap tap)
        {
            // The previous tab's pool is recycled before _currenTitleTap is replaced; switching to
            // the main tab needs no recycling.
            if (_currenTitleTap == TitleTap.TitleList)
            {
                RecycleTitleBar();
            }
            else if (_currenTitleTap == TitleTap.TitleInventory)
            {
                RecycleTitleIcon();
            }
            _currenTitleTap = tap;
            switch (tap)                                     
            {
                case TitleTap.MainTitle:
                    _titleHub.CacheGameObject.SetActive(true);           //显示假人
                    _modelImage.SetActive(true);                         //显示地图
                    ShowMainTitle();
                    break;
                case TitleTap.TitleList:
                    // The list and inventory tabs hide the model and clear the title hub, and the
                    // main tab shows them again.
                    _titleHub.CacheGameObject.SetActive(false);          //隐藏假人
                    _titleHub.ClearChild();
                    _modelImage.SetActive(false);                        //隐藏地图
                    ShowTitleList();
                    break;
                case TitleTap.TitleInventory:
                    _titleHub.CacheGameObject.SetActive(false);          //隐藏假人
                    _titleHub.ClearChild();
                    _modelImage.SetActive(false);                        //隐藏地图
                    ShowTitleInventory();
                    break;
                default:
                    break;
            }
        }

        private void ShowMainTitle()
        {
            RefreshMainTitle();
            // Attribute totals are written only here, not in RefreshMainTitle, so returning from a
            // covering form leaves them as last set.
            _atrributeText1.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.TitleCombatAttribute.GetTitleString1();
            _atrributeText2.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.TitleCombatAttribute.GetTitleString2(false);
        }

        private void RefreshMainTitle()
        {
            // Three states: a worn title (hub drawn, Replace shown), no worn title but an active
            // one exists (Replace plus "wearable" tip), or none at all (Replace hidden, "no title"
            // tip).
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.MainTitleId > 0)
            {
                _tipText.gameObject.SetActive(false);
                _replaceButtonGameObject.SetActive(true);
                ChangeMainTitle();
            }
            else if(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.HasActiveTitle())
            {
                _replaceButtonGameObject.SetActive(true);
                _tipText.gameObject.SetActive(true);
                _tipText.text = GameConst.StringWearable;
            }
            else
            {
                 _replaceButtonGameObject.SetActive(false);
                _tipText.gameObject.SetActive(true);
                _tipText.text = GameConst.StringHasNoTitle;
            }
        }

        public void ShowTitleList()
        {
            // Counts both activated titles and unactivated title items; the same list is cleared
            // and reused between calls.
            int count = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveTitleKeys.Count + MonoBehaviourSingleton<DataManager>.Instance.PlayerData.DisActiveTitleItems.Count;
            if (_playerTittleDatas == null)
            {
                _playerTittleDatas = new List<PlayerTittleData>(count);
            }
            else
            {
                _playerTittleDatas.Clear();
            }
            if (count > 0)                                                      //有Title
            {
                if (!_titleScrollRect.isActiveAndEnabled)
                {
                    _titleScrollRect.gameObject.SetActive(true);
                }
                _noActiveTitleGameObject.SetActive(false);

                for (int i = 0; i < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.DisActiveTitleItems.Count; i++)
                {
                    _playerTittleDatas.Add(new PlayerTittleData(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.DisActiveTitleItems[i]));
                }
                // Each active title is added whether or not it can be strengthened; the two
                // branches add the same entry.
                for (int i = 0; i < MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveTitleKeys.Count; i++)
                {
                    if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.CanIntensityTitle(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveTitleKeys[i]))
                    {
                        _playerTittleDatas.Add(new PlayerTittleData(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveTitleKeys[i]));
                    }
                    else
                    {
                        _playerTittleDatas.Add(new PlayerTittleData(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.ActiveTitleKeys[i]));
                    }
                }

                // Order comes from PlayerTittleData's own comparison, not from the insertion order
                // above.
                _playerTittleDatas.Sort();
                GenerateTitleBar(count);
                // Height reserves at least four rows and then one row per entry. Example: count 2
                // gives 4 × (cellSize.y + spacing.y), and count 7 gives 7 rows.
                _gridLayoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                    Mathf.Max(4, count) * (_gridLayoutGroup.cellSize.y + _gridLayoutGroup.spacing.y));
                _titleScrollRect.verticalNormalizedPosition = 1f;
                // Bars beyond count stay in the pool but are hidden, so the pool never shrinks.
                for (int i = 0; i < _titleBars.Count; i++)
                {
                    if (i < count)
                    {
                        if (!_titleBars[i].gameObject.activeSelf)
                        {
                            _titleBars[i].gameObject.SetActive(true);
                        }
                        _titleBars[i].Init(_playerTittleDatas[i].TittleId, _playerTittleDatas[i].ShowType);
                    }
                    else
                    {
                        _titleBars[i].gameObject.SetActive(false);
                    }
                }
                // Scrolling is turned on only when there are more than four entries, matching the
                // four-row minimum height.
                _titleScrollRect.enabled = count > 4;
            }
            else //没有Title
            {
                _noActiveTitleGameObject.SetActive(true);
                _titleScrollRect.gameObject.SetActive(false);
            }
        }

        private void RefreshTitleBars()
        {
            // Re-running OnTabChange on the current tab recycles the list bars and rebuilds them
            // from current data.
            OnTabChange(_currenTitleTap);
        }

        private void GenerateTitleBar(int count)
        {
            Transform contentTransform = _titleBar.transform.parent;
            // Clones are only added, never removed: a pool of 10 with count 6 is left as is.
            for (int i = _titleBars.Count; i < count; i++)
            {
                _titleBars.Add(UnityEngine.Object.Instantiate(_titleBar, contentTransform));
            }
        }

        private void ShowTitleInventory()
        {
            if(!_inventoryScrollRect.isActiveAndEnabled)
            {
                _inventoryScrollRect.gameObject.SetActive(true);
            }
            _noTitleGameObject.SetActive(false);
            GenerateTitleIcon();
            // Height counts rows of four icons with at least four rows. Example: 9 ids give
            // ceil(2.25) = 3, raised to 4 rows, and 21 ids give 6 rows.
            _inventoryGrid.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 
                Mathf.Max(4, Mathf.CeilToInt(_showKeys.Count/4f)) * (_inventoryGrid.cellSize.y + _inventoryGrid.spacing.y));
            _inventoryScrollRect.verticalNormalizedPosition = 1f;
            // The grid is sized before the empty check, so an empty inventory still leaves the
            // four-row height.
            if (_showKeys.Count == 0)
            {
                _inventoryScrollRect.gameObject.SetActive(false);
                _noTitleGameObject.SetActive(true);
                return;
            }
            for (int i = 0; i < _showKeys.Count; i++)
            {
                if (!_titleIcons[i].gameObject.activeSelf)
                {
                    _titleIcons[i].gameObject.SetActive(true);
                }
                // Each slot is initialised from the inventory item for its key, including keys the
                // player does not own.
                _titleIcons[i].Init(MonoBehaviourSingleton<InventoryManager>.Instance.GetTitleItem(_showKeys[i]));
            }
            // Icons whose IsActive is false are moved to the end of the sibling order, so the grid
            // draws them after the others.
            for (int i = _titleIcons.Count - 1; i >= 0; i--)
            {
                if (!_titleIcons[i].IsActive)
                {
                    _titleIcons[i].transform.SetAsLastSibling();
                }
            }
        }

        private void GenerateTitleIcon()
        {
            Transform contentTransform = _titleIcon.transform.parent;
            List<int> exsitKeys = MonoBehaviourSingleton<InventoryManager>.Instance.GetTitleItemKeys();
            int[] keys = ItemTitleConfig.GetKeys();

            _showKeys.Clear();
            // Owned title keys come first in their inventory order.
            for (int i = 0; i < exsitKeys.Count; i++)
            {
                _showKeys.Add(exsitKeys[i]);
            }
            for (int i = 0; i < keys.Length; i++)
            {
                // Then every configured key not owned whose ItemType equals TitleItemIndex, so
                // unowned titles appear too.
                if(!exsitKeys.Contains(keys[i]) && ItemTitleConfig.Get(keys[i]).ItemType == ItemTransformer.TitleItemIndex)
                {
                    _showKeys.Add(keys[i]);
                }                
            }

            // Grows the icon pool to the number of keys, cloning the template under its parent.
            for (int i = _titleIcons.Count; i < _showKeys.Count; i++)
            {
                _titleIcons.Add(UnityEngine.Object.Instantiate(_titleIcon, contentTransform));
            }  
            // Spare icons past the key count are recycled and hidden, so ShowTitleInventory only
            // has to activate the first _showKeys.Count entries.
            for (int i = _showKeys.Count; i < _titleIcons.Count; i++)
            {
                _titleIcons[i].Recycle();
                _titleIcons[i].gameObject.SetActive(false);
            }          
        }

        private void ChangeMainTitle()
        {
            // Draws the worn title using the player level, unlike the strengthen form, which
            // passes -1.
            _titleHub.SetTitle((int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.MainTitleId, (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevel);
        }
    }
}
