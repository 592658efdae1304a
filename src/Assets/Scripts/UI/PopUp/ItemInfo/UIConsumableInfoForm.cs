using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Forms.Inventory;
using Assets.Scripts.UI.Forms.Shop;
using Assets.Scripts.UI.RedDotTip;
using LitJson;
using Assets.Scripts.UI.Tips;

namespace Assets.Scripts.UI.PopUp.ItemInfo
{
    public class UIConsumableInfoForm : BaseFormWithPureItemIcon
    {
        public Text NameText;
        public Text TypeText;
        public Text PriceText;
        public Text QualityText;
        public Text DiscribeText;

        public Text SellText;
        public NumberBar SellNumberBar;

        private int _selectAmout;
        private ConsumableItem _consumableItem;

        private ShowType _showType;

        [Space(10)]
        public GameObject[] SellGameObjects;

        [Space(10)]
        public GameObject[] UseHideGameObjects;

        public void SetConsumableItemItem(ConsumableItem item)
        {
            _consumableItem = item;
            SetItem(_consumableItem);

            NameText.text = QualityColor.TransToColor(item.ItemName, item.Quality);
            TypeText.text = ItemConfig.Get(item.ItemId).ItemType.ToString();
            QualityText.text = item.GetQualityName();
            DiscribeText.text = item.Discribe;

            bool nonDisplay = _showType != ShowType.Display;
            for (int i = 0; i < SellGameObjects.Length; i++)
            {
                SellGameObjects[i].SetActive(nonDisplay);
            }

            bool isSell = _showType == ShowType.Sell;
            for (int n = 0; n < UseHideGameObjects.Length; n++)
            {
                UseHideGameObjects[n].SetActive(isSell);
            }

            switch (_showType)
            {
                case ShowType.Display:
                    SellText.text = GameConst.StringConfirm;
                    break;
                case ShowType.Sell:
                    PriceText.text = item.Price.ToString();
                    SellNumberBar.Init(Mathf.Min(_consumableItem.CurrentAmount, 1), Mathf.Min(_consumableItem.CurrentAmount, 9999), 1, 1);
                    UpdateSellAmount();
                    SellText.text = GameConst.StringSell;
                    break;
                case ShowType.InventoryUse:
                case ShowType.Active:
                    SellText.text = GameConst.StringUse;
                    int max = Mathf.Min(_consumableItem.CurrentAmount, 9999);
                    SellNumberBar.Init(_consumableItem.CurrentAmount, Mathf.Min(_consumableItem.CurrentAmount, 9999), 1, 1);
                    if (_consumableItem.ItemId >= 893 && _consumableItem.ItemId <= 899)
                    {
                        if ((int)DataManager.Instance.PlayerData.PlayerLevelMute < PlayerController.Instance.MaxLevel)
                        {
                            ItemUseConfig body = ItemUseConfig.Get(_consumableItem.ItemId);
                            long canGetExp = (long)max * body.GetItem[2];
                            long currExp = (long)DataManager.Instance.PlayerData.PlayerExp;
                            if (canGetExp > ((long)PlayerController.Instance.MaxExp - currExp))
                            {
                                long maxExp = 0;
                                RebornConfig reborn = RebornConfig.Get((int)DataManager.Instance.PlayerData.ReincarnationLevel);//最大经验加成
                                for (int i = (int)DataManager.Instance.PlayerData.PlayerLevelMute; i < PlayerController.Instance.MaxLevel; i++)
                                {
                                    RoleUpgradeConfig config = RoleUpgradeConfig.Get(i);
                                    maxExp += config.Exp;//从当前等级到满级所需要的经验
                                }
                                maxExp = (long)(maxExp * reborn.ExpPer);//加上重生经验加成

                                maxExp -= currExp;//最大可拥有的经验减去角色曾经拥有过的经验
                                if (canGetExp > maxExp)
                                {
                                    SellNumberBar.Init(_consumableItem.CurrentAmount, Mathf.Min(Mathf.CeilToInt((float)maxExp / body.GetItem[2]), max), 1, 1);
                                }
                            }
                        }
                        else
                        {
                            SellNumberBar.Init(_consumableItem.CurrentAmount, 1, 1, 1);
                        }
                    }
                    break;
				case ShowType.TimeChest:
					break;
				case ShowType.Decompose:
					SellText.text = GameConst.StringDecompose;
					SellNumberBar.Init(Mathf.Min(_consumableItem.CurrentAmount, 1), Mathf.Min(_consumableItem.CurrentAmount, 9999), 1, 1);
					break;
                default:
                    break;
            }
        }

        public override void OnFormShow(params object[] objects)
        {
            base.OnFormShow();
            SellNumberBar.OnNumberChange += UpdateSellAmount;
            _showType = objects[1] as ShowType? ?? ShowType.Display;
            SetConsumableItemItem(objects[0] as ConsumableItem);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            SellNumberBar.OnNumberChange -= UpdateSellAmount;
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Sell":
                    switch (_showType)
                    {
                        case ShowType.Display:
                            CloseForm();
                            break;
                        case ShowType.Sell:
                            if (_selectAmout > 0 && _consumableItem.CurrentAmount >= _selectAmout)
                            {
                                DisableFormTouch();
                                ConnectServer.Instance.GetSellItem(_consumableItem.ItemId, _selectAmout, SellCallBack);
                            }
                            else
                            {
                                CloseForm();
                            }
                            break;
                        case ShowType.InventoryUse:
                        case ShowType.Active:
                            if (_consumableItem.ItemId >= 893 && _consumableItem.ItemId <= 899 && (int)DataManager.Instance.PlayerData.PlayerLevelMute >= PlayerController.Instance.MaxLevel)
                            {
                                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_LEVELMAX, true);
                                return;
                            }
                            if (_selectAmout > 0 && _consumableItem.CurrentAmount >= _selectAmout)
                            {
                                DisableFormTouch();
                                ConnectServer.Instance.GetBagUseItem(_consumableItem.ItemId, _selectAmout, UseCallBack);
                            }
                            else
                            {
                                CloseForm();
                            }
                            break;
						case ShowType.Decompose:
							if (_selectAmout > 0 && _consumableItem.CurrentAmount >= _selectAmout)
							{
								ShowForm(UIFormId.UIConfirmForm, string.Format(GameConst.StringDecomposeTip, NameText.text+"X"+_selectAmout), GameConst.StringConfirm, GameConst.StringCancel, new Action(() =>
									{
										DisableFormTouch();
										ConnectServer.Instance.GetBagUseItem(_consumableItem.ItemId, _selectAmout, DecomposeCallBack);
									}), null);
							}
							else
							{
								CloseForm();
							}
							break;
                        default:
                            break;
                    }
                    break;
            }
        }
		private void DecomposeCallBack(int code, LitJson.JsonData jsonData)
		{
			EnableFormTouch();
			if (code!=0)
			{
				Debug.LogError("Error:" + code + " Id:" + _consumableItem.ItemId + " Count:" + _consumableItem.CurrentAmount);
				return;
			}
			if (jsonData.Keys.Contains("y"))
			{
				_consumableItem.CurrentAmount = (int)jsonData["y"][0];
			}
			InventoryManager.Instance.AddItemByJson(jsonData["d"]);
			CloseForm();
		}
        private void UseCallBack(int code, LitJson.JsonData jsonData)
        {
            EnableFormTouch();
#if UNITY_EDITOR
            DebugJson(jsonData);
#endif
            if (code != 0)
            {
                Debug.LogError("Error:" + code + " Id:" + _consumableItem.ItemId + " Count:" + _consumableItem.CurrentAmount);
                return;
            }
            _consumableItem.UseItem(_selectAmout);
            InventoryManager.Instance.AddItemByJson(jsonData["d"]);
            if (jsonData.Keys.Contains("f"))
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_FULLBAG_MAIL, true);
                MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotActive(RedDotType.MailRed, 1);
            }
            CloseForm();
            var ui = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIInventoryForm);
            if (ui!=null)
            {
                (ui as UIInventoryForm).RefeshPage();
            }
        }

        private void SellCallBack(int code, LitJson.JsonData jsonData)
        {
            EnableFormTouch();
#if UNITY_EDITOR
            DebugJson(jsonData);
#endif
            if (code != 0)
            {
                Debug.LogError("Error:" + code + " Id:" + _consumableItem.ItemId + " Count:" + _selectAmout);
                CloseForm();
                return;
            }
            InventoryManager.Instance.SellItem(_consumableItem, _selectAmout);
            MonoBehaviourSingleton<TipControl>.Instance.ResetItemTipIndex();
            MonoBehaviourSingleton<TipControl>.Instance.Tip_GetItem(GameConst.StringCoin, (int)jsonData["d"][0][1]);
            InventoryManager.Instance.RefreshServerToken(jsonData["z"]);
            CloseForm();
        }

        private void UpdateSellAmount()
        {
            _selectAmout = SellNumberBar.GetAmount();
        }
    }
}
