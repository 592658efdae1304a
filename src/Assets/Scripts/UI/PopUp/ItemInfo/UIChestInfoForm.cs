/*
 * Shows a chest item's details and, depending on the ShowType passed in, lets the player close it,
 * open some from the inventory, or open a timed chest. OnFormShow takes the chest from index 0 and
 * the mode from index 1, subscribes Refresh to the number bar and covers the menu form; OnFormHide
 * and CloseForm undo these steps. Opening sends GetBox with touch disabled. On success the
 * callbacks add the returned items, update the local inventory, close the form and refresh the
 * inventory form, plus the PvP form after timed chests. For chests that need keys, the keys held
 * limit how many can be opened at once.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Forms.Inventory;
using Assets.Scripts.UI.PopUp.PvP;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.ItemInfo
{
    public class UIChestInfoForm : BaseFormWithPureItemIcon
    {
        public Text NameText;
        public Text AmounText;
        public Text DiscribeText;

        public NumberBar UseNumberBar;
        public Image KeyImage;
        public Text KeyNameText;
        public Text KeyNum;
        [SerializeField] private GameObject _confirmGameObject;
        [Space(10)]
        public GameObject[] KeyGameObjects;

        /// <summary>
        /// The chest being shown; it is cleared on hide, so OpenChestCallBack checks it for null
        /// before using it.
        /// </summary>
        private ChestItem _chestItem;
        /// <summary>
        /// Key for chests with NeedKeyId above 0; it is read from the inventory on show and on
        /// uncovering, and released through TryRecycle on hide.
        /// </summary>
        private ConsumableItem _keyItem;
        /// <summary>
        /// Number of chests to open; OnFormShow seeds it and Refresh then takes it from the number
        /// bar.
        /// </summary>
        private int _pickAmout;
        private ShowType _showType;

        [Space(10)]
        public GameObject[] UseGameObjects;
        [Space(10)]
        public GameObject TimeChestGameObject;
        public Text TimeText;

        public void SetChestItem(ChestItem chestItem)
        {
            _chestItem = chestItem;
            SetItem(chestItem);
            NameText.text = QualityColor.TransToColor(chestItem.ItemName,chestItem.Quality);
            AmounText.text = _chestItem.CurrentAmount.ToString();
            DiscribeText.text = chestItem.Discribe;
        }

        private void RefreshTimeText()
        {
            // The cast assumes TimeChest mode, which is the only mode that schedules this method.
            TimeChestItem timeChestItem = (TimeChestItem) _chestItem;
            TimeText.text = timeChestItem.GetTimeUnitString();
            // CancelInvoke without a name stops every repeating call on this component once the
            // time has run out.
            if (timeChestItem.GetRemainTime() < 0)
            {
                CancelInvoke();
            }
        }

        private void ActiveUseGameObjects(bool isActive)
        {
            for (int i = 0; i < UseGameObjects.Length; i++)
            {
                UseGameObjects[i].SetActive(isActive);
            }
        }
        public override void OnFormShow(params object[] objects)
        {
            base.OnFormShow();
            // Paired with the removal in OnFormHide, so repeated shows do not stack handlers.
            UseNumberBar.OnNumberChange += Refresh;
            // The menu form is uncovered again in the CloseForm override.
            MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMenuForm).OnFormCover();

            // A second argument that is not a ShowType falls back to Display; the array must still
            // hold at least two entries.
            _showType = objects[1] as ShowType? ?? ShowType.Display ;
            ChestItem chestItem = objects[0] as ChestItem;
            SetChestItem(chestItem);
            switch (_showType)
            {
                case ShowType.Display:
                {
                    _confirmGameObject.SetActive(true);
                    ActiveUseGameObjects(false);
                    TimeChestGameObject.SetActive(false);
                    break;
                }
                case ShowType.InventoryUse:
                {
                    _confirmGameObject.SetActive(false);
                    ActiveUseGameObjects(true);
                    TimeChestGameObject.SetActive(false);
                    if (_chestItem.NeedKeyId > 0)
                    {
                        _keyItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(chestItem.NeedKeyId);
                        KeyImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(_keyItem.ItemIconId);
                        KeyNameText.text = _keyItem.ItemName;
                        KeyNameText.color = _keyItem.GetColor();
                        // Integer division: 7 keys at 3 per chest allow 2 chests.
                        _pickAmout = _keyItem.CurrentAmount /_chestItem.NeedKeyNum;
                        for (int i = 0; i < KeyGameObjects.Length; i++)
                        {
                            KeyGameObjects[i].SetActive(true);
                        }
                    }
                    else
                    {
                        _pickAmout = (int)_chestItem.CurrentAmount;
                        for (int i = 0; i < KeyGameObjects.Length; i++)
                        {
                            KeyGameObjects[i].SetActive(false);
                        }
                    }

                    // Zero is raised to 1 so the bar has a usable value; with too few keys, Use
                    // then opens the obtain form for the shortfall instead of sending a request.
                    if (_pickAmout == 0)
                    {
                        _pickAmout = 1;
                    }
                    else
                    {
                        if (_pickAmout > _chestItem.CurrentAmount)
                        {
                            _pickAmout = (int)_chestItem.CurrentAmount;
                        }
                    }
                        
                    // Final cap at 9999 and at the chest count, so 50000 keyless chests allow
                    // 9999.
                    _pickAmout = Mathf.Min(Mathf.Min(9999,(int)_chestItem.CurrentAmount) , _pickAmout);

                    UseNumberBar.Init(_pickAmout, _pickAmout, 1, 1);
                    break;
                }
                case ShowType.TimeChest:
                {
                    _confirmGameObject.SetActive(false);
                    ActiveUseGameObjects(false);
                    TimeChestGameObject.SetActive(true);
                    // Runs immediately, then every second, until RefreshTimeText sees the time run
                    // out or the form hides.
                    InvokeRepeating("RefreshTimeText",0,1);
                    break;
                }
            }
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            // The key is read again so that key counts changed while another form covered this one
            // are used; Refresh then rereads the amount and redraws the key text.
            if (_chestItem.NeedKeyId > 0)
            {
                _keyItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(_chestItem.NeedKeyId);
            }
            
            Refresh();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Stops the timed-chest countdown.
            CancelInvoke();
            UseNumberBar.OnNumberChange -= Refresh;
            _chestItem = null;
            // The key is released and cleared, so the next show fetches it fresh.
            if (_keyItem != null)
            {
                _keyItem.TryRecycle();
                _keyItem = null;
            }
        }

        public override void  OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Use":
                {
                    switch (_showType)
                    {
                        case ShowType.Display:
                        {
                            CloseForm();
                            break;
                        }
                        case ShowType.InventoryUse:
                        {
                            // With no chests left, Use just closes the form.
                            if (_chestItem.CurrentAmount > 0)
                            {
                                if (_chestItem.IsLevelEnough())
                                {
                                    // Keys needed = pick × NeedKeyNum. Two chests at 3 keys each
                                    // need 6; holding 4 opens the obtain form for the missing 2,
                                    // and no request is sent.
                                    if (_chestItem.NeedKeyId > 0 && _keyItem.CurrentAmount <
                                        _pickAmout * _chestItem.NeedKeyNum)
                                    {
                                        ShowForm(UIFormId.UIItemObtainForm,_keyItem,_pickAmout * _chestItem.NeedKeyNum - _keyItem.CurrentAmount);
                                        return;
                                    }
                                    DisableFormTouch();
                                    ConnectServer.Instance.GetBox(_chestItem.ItemId, _pickAmout,
                                        OpenChestCallBack);
                                }
                                else
                                {
                                    LevelNotEnoughTip();
                                }
                            }
                            else
                            {
                                CloseForm();
                            }

                            break;
                        }
                        case ShowType.TimeChest:
                        {
                            if (((TimeChestItem) _chestItem).CanOpen())
                            {
                                if (_chestItem.IsLevelEnough())
                                {
                                    DisableFormTouch();
                                    // Timed chests are opened one at a time.
                                    ConnectServer.Instance.GetBox(_chestItem.ItemId, 1, OpenTimeChestCallBack);
                                }
                                else
                                {
                                    LevelNotEnoughTip();
                                }
                            } 
                            else
                            {
                                // A chest that cannot open yet shows a tip, then the form closes.
                                MonoBehaviourSingleton<Tips.TipControl>.Instance.Tip_One(GameConst.StringNoReachOpenTime, false);
                                CloseForm();
                            }
                            break;
                        }
                    }

                    break;
                }
            }
        }

        private void LevelNotEnoughTip()
        {
            MonoBehaviourSingleton<Tips.TipControl>.Instance.Tip_One(string.Format(GameConst.StringLvActiveLimit, _chestItem.OpenLevel), false);
        }


        private void OpenTimeChestCallBack(int code, JsonData jsonData)
        {
            EnableFormTouch();

            // Every code, failure included, ends in CloseTimeChest, so this form always closes
            // afterwards.
            switch (code)
            {
                case 0:
                {
                    // On success the reply must carry "d"; it is read without a check.
                    MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
                    MonoBehaviourSingleton<InventoryManager>.Instance.OpenTimeChestItem(_chestItem as TimeChestItem);
                    break;
                }
                // Code 855 removes the chest from the inventory locally and shows a tip.
                case 855:
                {
                    TimeChestItem chest = _chestItem as TimeChestItem;
                    if (chest != null)
                    {
                        MonoBehaviourSingleton<InventoryManager>.Instance.RemoveTimeChestItem(chest);
                    }
                    MonoBehaviourSingleton<Tips.TipControl>.Instance.Tip_One(GameConst.StringChestIsNull, true);
                    break;
                }
                default:
                {
                    Debug.LogError("Error:" + code);
                    break;
                }
            }
            CloseTimeChest();
        }

        private void CloseTimeChest()
        {
            CloseForm();

            // The inventory and PvP forms are refreshed when UIManager returns them, so their
            // chest entries match the updated inventory.
            BaseForm form = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIInventoryForm);
            if (form != null)
            {
                ((UIInventoryForm)form).RefeshPage();
            }

            form = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIPvPForm);
            if (form != null)
            {
                ((UIPvPForm)form).RefreshChest();
            }

        }


        private void OpenChestCallBack(int code, JsonData jsonData)
        {
            EnableFormTouch();

            switch (code)
            {
                case 0:
                {
                    // "f" in the reply shows the full-bag tip and lights the mail red dot.
                    if (jsonData.Keys.Contains("f"))
                    {
                        MonoBehaviourSingleton<Tips.TipControl>.Instance.Tip_One(ErrorCode.TIP_FULLBAG_MAIL, true);
                        MonoBehaviourSingleton<RedDotTip.RedTipControl>.Instance.SetServerRedDotActive(RedDotTip.RedDotType.MailRed, 1);
                    }

                    if (jsonData.Keys.Contains("d"))
                    {
                        MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
                    }

                    // Local counts change only after the server accepted: keys drop by pick ×
                    // NeedKeyNum and chests by pick.
                    if (_chestItem != null)
                    {
                        if (_chestItem.NeedKeyId > 0)
                        {
                            _keyItem.UseItem(_pickAmout * _chestItem.NeedKeyNum);
                        }
                        MonoBehaviourSingleton<InventoryManager>.Instance.OpenChest(_chestItem,_pickAmout);

                    }
                    CloseForm();

                    var form =MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIInventoryForm);
                    if (form!=null)
                    {
                        ((UIInventoryForm)form).RefeshPage();
                    }
                    break;
                }
                // Code 855 closes the form without changing the local inventory.
                case 855:
                {
                    CloseForm();
                    break;
                }
                // Other codes only log; the form stays open, with touch already re-enabled.
                default:
                {
                    Debug.LogError("Error:" + code);
                    break;
                }
            }
        }

        /// <summary>
        /// Uncovers the menu form covered in OnFormShow; every close path in this form goes through
        /// here.
        /// </summary>
        protected override void CloseForm()
        {
            base.CloseForm();
            MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMenuForm).OnFormDiscover();
        }

        void Refresh()
        {
            _pickAmout = UseNumberBar.GetAmount();
            // Runs only when NeedKeyId is above 1. The text shows keys held over keys needed, with
            // the held count formatted through StringLimitText when it falls short. Holding 4 with
            // pick 2 at 3 each gives the formatted 4 followed by "/6".
            if (_chestItem.NeedKeyId > 1)
            {
                int keyNum = _pickAmout*_chestItem.NeedKeyNum;
                KeyNum.text = (_keyItem.CurrentAmount < keyNum ? string.Format(GameConst.StringLimitText, _keyItem.CurrentAmount) : _keyItem.CurrentAmount.ToString()) + "/" + keyNum;
            }
        }
    }
}
