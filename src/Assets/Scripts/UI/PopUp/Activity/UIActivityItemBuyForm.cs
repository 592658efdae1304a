/*
 * Shows a limited-exchange activity popup. On show it looks up ActvLimExchConfig by the activity's
 * config id and closes if none exists. Otherwise it fills the time, rule, item name and icon, then
 * requests activity info with touch disabled. The reply gives the held item count at [3] and
 * per-entry counts at [4]. Those counts, paired with the config's ExchangeList, initialize each
 * ActivityItemBuyBar, and each bar is given this form. Hiding recycles every bar.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Activity
{
    public class UIActivityItemBuyForm : BaseFormWithHelp
    {
        [SerializeField]
        private ActivityBar _activityBar;
        [SerializeField] private Text _timeText;
        [SerializeField]
        private Text _acivityRule;
        [SerializeField]
        private Text _currentItemNum;
        /// <summary>
        /// Assigned only when a config exists for the activity; otherwise the form closes.
        /// </summary>
        [HideInInspector]
        public ActvLimExchConfig Config;
         [SerializeField] private Text _itemName;
        [SerializeField] private AsynchronousImage _itemIcon;
        [SerializeField]
        private ActivityItemBuyBar[] _items;
        private int _itemNum;
        private ActivityData _actData;

        /// <summary>
        /// The setter also updates the on-screen count, so assigning ItemNum keeps the label in
        /// step.
        /// </summary>
        public int ItemNum
        {
            get { return _itemNum; }
            set
            {
                _itemNum = value;
                _currentItemNum.text = value.ToString();
            }
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            _actData = param[0] as ActivityData;
            _activityBar.Init(_actData);
            if (ActvLimExchConfig.GetDictionary().ContainsKey(_actData.ConfigId))
            {
                Config = ActvLimExchConfig.Get(_actData.ConfigId);
                _timeText.text = _actData.ActivityTimeString;
                _acivityRule.text = Config.Desc;
                _itemName.text = string.Format(GameConst.StringCurrentItemNum,ItemConfig.Get(Config.ItemId).ItemName);
                _itemIcon.SetImage(ItemConfig.Get(Config.ItemId).ItemIcon, 30000);
                DisableFormTouch();
                ConnectServer.Instance.GetActivityInfo(_actData.ActivityId, OnAcitvityInfoBack);
            }
            else
            {
                CloseForm();
            }
        }

        public ActivityData ActcData
        {
            get { return _actData; }
        }

        private void OnAcitvityInfoBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                Debug.LogError("activity item buy info error,code = " + code);
                return;
            }
            // Index 4 holds one count per exchange entry and may be null; index 3 is the held item
            // count.
            InitItemList(data[4]);
            ItemNum = (int) data[3];
        }

        /// <summary>
        /// ExchangeList needs at least as many entries as there are bars. When data is null, each
        /// bar gets a count of 0.
        /// </summary>
        private void InitItemList( JsonData data)
        {
            JsonData exchangeItemList = JsonMapper.ToObject(Config.ExchangeList);
            for (int i = 0; i < _items.Length; i++)
            {
                if (data == null)
                {
                    _items[i].Init(exchangeItemList[i], i, 0, this);
                }
                else
                {
                    _items[i].Init(exchangeItemList[i], i, (int) data[i], this);
                }
            }
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            for (int i = 0; i < _items.Length; i++)
            {
                _items[i].Recycle();
            }
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "GoTo":
                    // The form closes before the goto manager opens the screen for the config's
                    // first drop type.
                    CloseForm();
                    SingletonObject<UIGotoManager>.Instance.ShowFormByDropType((ItemDropType) (int) Config.DropType[0]);
                    break;
            }
        }
    }
}
