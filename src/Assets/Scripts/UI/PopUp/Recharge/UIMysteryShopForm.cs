/*
 * Runs a mystery shop popup. On show it asks the server for the shop list. Each returned id
 * becomes a MysteryData, where a negative id marks a sold-out entry, and item and cover widgets
 * are added to match before ModelMaker renders a model for each slot. ShowItemDetail swaps to a
 * detail panel filled from pet, suit, weapon or trump config, and buying goes either to a pay-list
 * form or through PayControl. Every server call disables form touch, and the matching callback
 * enables it again.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Core.Combat;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.PopUp.Trump;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Recharge
{
    public class UIMysteryShopForm : BaseForm
    {
        public Transform ShopListTrans;
        public Transform ItemDetailTrans;
        public Transform ListModelImageTrans;

        /// <summary>
        /// Template slot already placed in the scene. Init adds it as entry 0, and later slots are
        /// clones under _mysteryListParent, each paired with the cover at the same index.
        /// </summary>
        [SerializeField] private MysteryItem _mysteryItem;
        [SerializeField] private MysteryItemCover _mysteryItemCover;
        [SerializeField] private Transform _mysteryListParent;
        [SerializeField] private Transform _mysteryCoverListParent;
        [SerializeField] private Transform _mysteryPetDetail;
        [SerializeField] private Text _mysteryPetName;
        [SerializeField] private Text _petLevel;
        [SerializeField] private Transform[] _petStarsTrans;
        [SerializeField] private Transform _mysterySuitDetail;
        [SerializeField] private Text _mysterySuitName;
        [SerializeField] private Transform _mysteryTrumpDetail;
        [SerializeField] private AsynchronousImage _trumpNameIcon;
        [SerializeField] private Text _trumpLevel;
        [SerializeField] private Text _mysteryOriginPrice;
        [SerializeField] private Text _mysteryPrice;
        [SerializeField] private Text _mysteryFightPower;
        /// <summary>
        /// Attributes of the item now shown in detail. ShowItemDetail rebuilds it for each type and
        /// then reads it for the fight-power text.
        /// </summary>
        private CombatAttribute _combatAttribute;
        [Space(10)] [SerializeField] private Text _attributeText;
        [Space(10)] [SerializeField] private Text _attributeText2;
        [Space(10)] [SerializeField] private Text _mysteryDetailText;
        [Space(10)] [SerializeField] private Text _skillDesText;
        /// <summary>
        /// Last item picked by ShowItemDetail or ButtonBuyOnClick. The Button_Buy click and
        /// GetPayBack both read it.
        /// </summary>
        private MysteryData _currentMysteryData;
        /// <summary>
        /// Kept index-aligned with _mysteryItemCovers and _allMysterDatas. Widget lists only grow
        /// and are never trimmed.
        /// </summary>
        private List<MysteryItem> _mysteryItems = new List<MysteryItem>(4);
        private List<MysteryItemCover> _mysteryItemCovers = new List<MysteryItemCover>();
        private List<MysteryData> _allMysterDatas = new List<MysteryData>();
        [SerializeField] private GameObject[] DynamicGameObjects;
        public int[] CacheItemId = new int[4];
        [SerializeField] private TrumpHub _trumpIcon;
        /// <summary>
        /// The server sends the refresh count, and the cost is derived from it as init + incr ×
        /// count. For example, with init 50, incr 10 and count 2, the cost is 70.
        /// </summary>
        private int _refreshCount;
        private int _refreshCost;
        [SerializeField] private Text _refreshcosText;
        /// <summary>
        /// Starts true, so Refresh is refused until a parsed list holds at least one non-negative
        /// id.
        /// </summary>
        private bool _allItemSoldOut = true;

        /// <summary>
        /// Sets the active state of every entry in DynamicGameObjects. Show and discover pass true,
        /// and hide passes false.
        /// </summary>
        private void ActiveDynamicObjects(bool active)
        {
            for (int i = 0; i < DynamicGameObjects.Length; i++)
            {
                DynamicGameObjects[i].SetActive(active);
            }
        }

        /// <summary>
        /// Registers the scene template item and cover as slot 0 so both lists start aligned with
        /// the children already under their parents.
        /// </summary>
        public override void Init()
        {
            base.Init();

            _mysteryItems.Add(_mysteryItem);
            _mysteryItemCovers.Add(_mysteryItemCover);
        }

        /// <summary>
        /// Detail panel and list model image stay hidden until GetItemInfoBack fills the slots and
        /// turns the image back on.
        /// </summary>
        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            EnableFormTouch();
            ActiveDynamicObjects(true);
            ListModelImageTrans.gameObject.SetActive(false);
            IsShowItemDetailTrans(false);
            InitItemList();
        }


        /// <summary>
        /// Clears both mystery models and recycles every item widget, including the template in
        /// slot 0.
        /// </summary>
        public override void OnFormHide()
        {
            base.OnFormHide();
            ActiveDynamicObjects(false);
            MonoBehaviourSingleton<ModelMaker>.Instance.ClearMysteryModel();
            MonoBehaviourSingleton<ModelMaker>.Instance.HideMysteryModel();
            for (int i = 0; i < _mysteryItems.Count; i++)
            {
                _mysteryItems[i].Recycle();
            }
            _trumpIcon.ClearChild();
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            ActiveDynamicObjects(true);
            EnableFormTouch();
        }

        /// <summary>
        /// While PayControl.CANCLICK is false, every click here is ignored. Buttons are told apart
        /// by their GameObject name.
        /// </summary>
        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            if (PayControl.CANCLICK)
            {
                switch (button.name)
                {
                    case "Close":
                        CloseForm();
                        break;

                    case "Back":
                        IsShowItemDetailTrans(false);
                        break;

                    case "Button_Buy":
                        ButtonBuyOnClick(_currentMysteryData);
                        break;
                    // Checks the sold-out flag before the diamond balance, so a fully sold-out
                    // shop never reaches the cost check. When diamonds are short, a tip shows and
                    // the obtain form opens for the token item fetched with 9002.
                    case "Refresh":
                        if (_allItemSoldOut)
                        {
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringAllItemSoldOut);
                            return;
                        }
                        if (MonoBehaviourSingleton<InventoryManager>.Instance.IsTokenDiamondsEnough(
                            (ulong)_refreshCost))
                        {
                            GetShopRefresh();
                        }
                        else
                        {
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringDiamondNotEnough);
                            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm,
                            MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(9002));
                        }
                        break;
                }
            }
        }

        public void InitItemList()
        {
            GetItemInfo();
        }

        /// <summary>
        /// Touch stays off until GetItemInfoBack runs.
        /// </summary>
        private void GetItemInfo()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetMysteryShop(GetItemInfoBack);
        }

        private void GetShopRefresh()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetMysteryShopRefresh(GetShopRefreshBack);
        }

        /// <summary>
        /// Expects data as a two-element array of [id list, refresh count]. Touch comes back on
        /// before the code check, so a failed reply does not lock the form.
        /// </summary>
        private void GetItemInfoBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != (int)ErrorCode.ERROR_SUCCESS)
            {
                Debug.LogError("Get Item info is error,code = " + code);
                return;
            }
            // The sold-out flag and list reset before the size check, so a reply of the wrong size
            // leaves an empty list and untouched widgets.
            _allItemSoldOut = true;
            _allMysterDatas.Clear();
            if (data.Count != 2)
            {
                return;
            }
            var mysterJsonData = data[0];
            _refreshCount = (int)data[1];
            _refreshCost = GameConfig.MysteryShopRefreshCostInit +
                          GameConfig.MysteryShopRefreshCostIncr * _refreshCount;
            _refreshcosText.text = _refreshCost.ToString();
            for (int i = 0; i < mysterJsonData.Count; i++)
            {
                // 商品id 购买状态（负数证明已购买）
                MysteryData mysteryData = new MysteryData();
                mysteryData.Id = (int)mysterJsonData[i];
                mysteryData.SoldOut = mysteryData.Id < 0;
                if (!mysteryData.SoldOut)
                {
                    _allItemSoldOut = false;
                }
                // Config lookup uses the absolute id, so a sold-out entry still resolves. For
                // example, id -12 loads config 12 and sets SoldOut to true.
                mysteryData.MysteryStoreData = MysteriousStoreConfig.Get(Mathf.Abs(mysteryData.Id));
                mysteryData.Type = (MysteryType)mysteryData.MysteryStoreData.Type;
                _allMysterDatas.Add(mysteryData);
            }
            // Starts from the list parent's current child count. One template child with four
            // entries gives three new item clones, each with its own cover.
            for (int i = _mysteryListParent.childCount; i < _allMysterDatas.Count; i++)
            {
                _mysteryItems.Add(Instantiate(_mysteryItem, _mysteryListParent));
                _mysteryItemCovers.Add(Instantiate(_mysteryItemCover, _mysteryCoverListParent));
            }
            // Every widget needs a data entry at its index. Each item is hidden, initialised with
            // its data and cover, and handed to ModelMaker with its slot index.
            for (int i = 0; i < _mysteryItems.Count; i++)
            {
                _mysteryItems[i].gameObject.SetActive(false);
                _mysteryItems[i].Init(_allMysterDatas[i], _mysteryItemCovers[i]);
                ShowItemModel(_allMysterDatas[i], i);
            }
            ListModelImageTrans.gameObject.SetActive(true);

        }

        /// <summary>
        /// Refresh reply carries the same [id list, refresh count] pair under key "y". Without that
        /// key the list stays cleared and no widget is rebuilt. Code 810 is ignored silently, and
        /// other codes are logged.
        /// </summary>
        private void GetShopRefreshBack(int code, JsonData data)
        {
            EnableFormTouch();
            switch (code)
            {
                case (int)ErrorCode.ERROR_SUCCESS:
                    // Same parse and widget rebuild as GetItemInfoBack, read from data["y"].
                    _allItemSoldOut = true;
                    _allMysterDatas.Clear();
                    var keys = data.Keys;
                    if (keys.Contains("y"))
                    {
                        _refreshCount = (int)data["y"][1];
                        var mysterJsonData = data["y"][0];
                        _refreshCost = GameConfig.MysteryShopRefreshCostInit +
                                       GameConfig.MysteryShopRefreshCostIncr * _refreshCount;
                        _refreshcosText.text = _refreshCost.ToString();
                        for (int i = 0; i < mysterJsonData.Count; i++)
                        {
                            MysteryData mysteryData = new MysteryData();
                            mysteryData.Id = (int)mysterJsonData[i];
                            mysteryData.SoldOut = mysteryData.Id < 0;
                            if (!mysteryData.SoldOut)
                            {
                                _allItemSoldOut = false;
                            }
                            mysteryData.MysteryStoreData = MysteriousStoreConfig.Get(Mathf.Abs(mysteryData.Id));
                            mysteryData.Type = (MysteryType)mysteryData.MysteryStoreData.Type;
                            _allMysterDatas.Add(mysteryData);
                        }
                        for (int i = _mysteryListParent.childCount; i < _allMysterDatas.Count; i++)
                        {
                            _mysteryItems.Add(Instantiate(_mysteryItem, _mysteryListParent));
                            _mysteryItemCovers.Add(Instantiate(_mysteryItemCover, _mysteryCoverListParent));
                        }
                        for (int i = 0; i < _mysteryItems.Count; i++)
                        {
                            _mysteryItems[i].gameObject.SetActive(false);
                            _mysteryItems[i].Init(_allMysterDatas[i], _mysteryItemCovers[i]);
                            ShowItemModel(_allMysterDatas[i], i);
                        }
                        ListModelImageTrans.gameObject.SetActive(true);
                    }
                    break;
                case 810:
                    break;
                default:
                    Debug.LogError("Get Item info is error,code = " + code);
                    break;
            }
        }

        /// <summary>
        /// ModelMaker draws the model for this slot and gets this form as a reference.
        /// </summary>
        private void ShowItemModel(MysteryData data, int index)
        {
            MonoBehaviourSingleton<ModelMaker>.Instance.ShowMysteryModels(data, index, this);
        }

        /// <summary>
        /// Stores the data first, so GetPayBack can name the order. Preloaded and GuardAliWx
        /// channels open the pay-list form with PayType.MysteryShop and the signed id. Other
        /// channels pay directly.
        /// </summary>
        public void ButtonBuyOnClick(MysteryData data)
        {
            _currentMysteryData = data;
            switch (ServerData.channelType)
            {
                case ChannelType.Preloaded:
                case ChannelType.GuardAliWx:
                    ShowForm(UIFormId.UIPayListForm, PayType.MysteryShop, _currentMysteryData.Id);
                    break;
                default:
                    GoToNormalPay();
                    break;
            }
        }

        /// <summary>
        /// Returns early while clicks are blocked. The config price is used both in the confirm tip
        /// and as the amount sent to CheckPayForUseType.
        /// </summary>
        private void GoToNormalPay()
        {
            if (!PayControl.CANCLICK)
                return;
            DisableFormTouch();
            PayObserver.PayStart();
            int money = _currentMysteryData.MysteryStoreData.Price;
            MonoBehaviourSingleton<PayControl>.Instance.CheckPayForUseType(PayType.MysteryShop,
                _currentMysteryData.Id, GetPayBack, string.Format(GameConst.StringPayTip, money), money);
        }

        /// <summary>
        /// On success it plays a sound and stores element 0 of the reply as the order id. It then
        /// hands the reply to GoToPay with the item name and leaves the detail panel if open. Codes
        /// 982 and 1014 show the repeat-buy tip. Both failure paths close the pay observer.
        /// </summary>
        private void GetPayBack(int code, JsonData jsonStr)
        {
            EnableFormTouch();
            switch (code)
            {
                case (int)ErrorCode.ERROR_SUCCESS:
                    MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.BuyDiamonds);
                    PayControl.PayOrderID = jsonStr[0].ToString();
                    MonoBehaviourSingleton<PayControl>.Instance.GoToPay(jsonStr,
                        _currentMysteryData.MysteryStoreData.Name);
                    if (ItemDetailTrans.gameObject.activeSelf)
                    {
                        IsShowItemDetailTrans(false);
                    }
                    break;
                case 982:
                case 1014:
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRepeatBuy);
                    PayObserver.PayClose();
                    break;
                default:
                    ErrorCode.PayErrorTips(code);
                    Debug.LogError(code);
                    PayObserver.PayClose();
                    break;
            }
        }

        /// <summary>
        /// Switches to the detail panel, which clears trump icon children, and then shows a trump
        /// through _trumpIcon. Other types show through ModelMaker.
        /// </summary>
        public void ShowItemDetail(MysteryItem mysteryItem)
        {
            IsShowItemDetailTrans(true);
            if (mysteryItem._mysteryData.Type == MysteryType.Trump)
            {
                _trumpIcon.SetTrump(mysteryItem._mysteryData.MysteryStoreData.TypeId);
            }
            else
            {
                MonoBehaviourSingleton<ModelMaker>.Instance.ShowMysteryDetail(mysteryItem._mysteryData);
            }
            _currentMysteryData = mysteryItem._mysteryData;

            switch (mysteryItem._mysteryData.Type)
            {
                // Pet stats are shown at max level: the base Attr is combined with AttrAdd
                // multiplied by MaxLevel. With MaxLevel 10, ten times the per-level gain is added.
                case MysteryType.Pet:
                    PetConfig petConfig = PetConfig.Get(mysteryItem._mysteryData.MysteryStoreData.TypeId);
                    _combatAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(petConfig.Attr);
                    CombatAttribute combatAttributeUpgrade = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(petConfig.AttrAdd) * petConfig.MaxLevel;
                    _combatAttribute.CombineAttribute(combatAttributeUpgrade);

                    _mysteryPetDetail.gameObject.SetActive(true);
                    _mysterySuitDetail.gameObject.SetActive(false);
                    _mysteryTrumpDetail.gameObject.SetActive(false);
                    _attributeText.text = _combatAttribute.GetTrumpString1();
                    _attributeText2.text = _combatAttribute.GetTitleString2();
                    _mysteryPetName.text = mysteryItem._mysteryData.MysteryStoreData.Name;
                    _petLevel.text = string.Format(GameConst.StringLevelAsset, petConfig.MaxLevel);
                    // A star is lit when its index is at most Star − 1. Star 3 with five
                    // transforms lights indices 0–2 and hides 3–4, and Star 0 hides all.
                    for (int i = 0; i < _petStarsTrans.Length; i++)
                    {
                        if (i <= petConfig.Star - 1)
                        {
                            _petStarsTrans[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            _petStarsTrans[i].gameObject.SetActive(false);
                        }
                    }
                    break;
                // Suit and Weapon both use the suit panel and show only the base Attr, with no
                // level scaling.
                case MysteryType.Suit:
                    GodSuitConfig suitConfig = GodSuitConfig.Get(mysteryItem._mysteryData.MysteryStoreData.TypeId);
                    _combatAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(suitConfig.Attr);

                    _mysteryPetDetail.gameObject.SetActive(false);
                    _mysterySuitDetail.gameObject.SetActive(true);
                    _mysteryTrumpDetail.gameObject.SetActive(false);
                    _attributeText.text = _combatAttribute.GetArtifactString();
                    _attributeText2.text = _combatAttribute.GetArtifactString2();
                    _mysterySuitName.text = mysteryItem._mysteryData.MysteryStoreData.Name;
                    break;
                case MysteryType.Weapon:
                    GodWeaponConfig weaponConfig = GodWeaponConfig.Get(mysteryItem._mysteryData.MysteryStoreData.TypeId);
                    _combatAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(weaponConfig.Attr);

                    _mysteryPetDetail.gameObject.SetActive(false);
                    _mysterySuitDetail.gameObject.SetActive(true);
                    _mysteryTrumpDetail.gameObject.SetActive(false);
                    _attributeText.text = _combatAttribute.GetArtifactString();
                    _attributeText2.text = _combatAttribute.GetArtifactString2();
                    _mysterySuitName.text = mysteryItem._mysteryData.MysteryStoreData.Name;
                    break;
                // Trump stats scale to max level like a pet, with the name shown as an icon
                // instead of text.
                case MysteryType.Trump:
                    TrumpConfig trumpConfig =
                        TrumpConfig.Get(mysteryItem._mysteryData.MysteryStoreData.TypeId);
                    _combatAttribute = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(trumpConfig.Attr);
                    CombatAttribute combatAttributeTrump = SingletonObject<CombatAttributePool>.Instance.GetCombatAttribute(trumpConfig.AttrAdd) * trumpConfig.MaxLevel;
                    _combatAttribute.CombineAttribute(combatAttributeTrump);

                    _mysteryPetDetail.gameObject.SetActive(false);
                    _mysterySuitDetail.gameObject.SetActive(false);
                    _mysteryTrumpDetail.gameObject.SetActive(true);
                    _attributeText.text = _combatAttribute.GetTrumpString1();
                    _attributeText2.text = _combatAttribute.GetTitleString2();
                    _trumpNameIcon.SetImage(trumpConfig.NameIcon);
                    _trumpLevel.text = string.Format(GameConst.StringLevelAsset, trumpConfig.MaxLevel);
                    break;

            }
            int original = mysteryItem._mysteryData.MysteryStoreData.OriPrice;
            _mysteryOriginPrice.text = string.Format(GameConst.StringOriginPrice, original);
            _mysteryPrice.text = string.Format(GameConst.StringRMB, mysteryItem._mysteryData.MysteryStoreData.Price);
            // Fight power is graded from whatever _combatAttribute the matching case above built.
            _mysteryFightPower.text = GradeManager.GradeCombatArritbute(_combatAttribute).ToString();
            _skillDesText.text = mysteryItem._mysteryData.MysteryStoreData.SkillDetailDesc.ToString();
            _mysteryDetailText.text = MysteryDetail(mysteryItem._mysteryData.MysteryStoreData.Contents);
        }

        /// <summary>
        /// Turns a bracketed list of numbers into readable text. Brackets are removed, and the
        /// string is split on commas and read in groups of three. The first two values of a group
        /// go to ItemTransformer.TransformItem with 1, and the third is printed. Values left over
        /// past a multiple of three are ignored.
        /// </summary>
        private string MysteryDetail(string str)
        {
            string detail = string.Empty;
            // For example, "[[1,100,5],[2,200,3]]" becomes "1,100,5,2,200,3", which is two groups.
            string[] temp = str.Replace("[", string.Empty).Replace("]", string.Empty).Split(',');
            for (int i = 0; i < temp.Length / 3; i++)
            {
                BaseItem baseItem = ItemTransformer.TransformItem(
                    int.Parse(temp[i * 3]),
                    int.Parse(temp[i * 3 + 1]), 1);
                // Layout is entry 0, a newline, entry 1, a full-width comma, then entry 2. Any
                // entries after the third are appended with no separator.
                if (i == 2)
                {
                    detail += "，";
                }
                detail += string.Format(GameConst.StringMysteryContents,
                    baseItem.ItemName.TransToColor(baseItem.Quality),
                    int.Parse(temp[i * 3 + 2]));
                if (i == 0)
                {
                    detail += "\n";
                }
            }
            return detail;
        }

        /// <summary>
        /// List and detail panels are mutually exclusive. Hiding the detail clears its model and
        /// pet, and showing it clears trump icon children so an earlier trump does not linger.
        /// </summary>
        private void IsShowItemDetailTrans(bool show)
        {
            ShopListTrans.gameObject.SetActive(!show);
            ItemDetailTrans.gameObject.SetActive(show);
            if (!show)
            {
                MonoBehaviourSingleton<ModelMaker>.Instance.ClearMysteryDetail();
                MonoBehaviourSingleton<ModelMaker>.Instance.DestroyPet();
            }
            else
            {
                _trumpIcon.ClearChild();
            }
        }
    }

    /// <summary>
    /// Id keeps the sign sent by the server. SoldOut and Type are derived from it when the list is
    /// parsed.
    /// </summary>
    public class MysteryData
    {
        public int Id;
        public MysteryType Type;
        public MysteriousStoreConfig MysteryStoreData;
        public bool SoldOut;

    }
}
