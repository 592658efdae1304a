/*
 * Collects the settings for a new red packet (type, split mode, total money, recipient count and
 * message) and sends them to the server. The two type toggles pick which RedBagConfig row the
 * `config` property returns, and every limit, tip and cost shown on the form is read through it.
 * The number bars push their values into totalMoney and totalNums through OnNumberChange. On
 * Confirm, SendRedPacket runs its checks in a fixed order before one request goes out. On success
 * the shell item count is reduced locally, RedPacketManager is asked to reload packets and the
 * form closes.
 */
namespace Assets.Scripts.UI.PopUp.RedPacket
{
    using Assets.Scripts.Core.Items;
    using Assets.Scripts.Core.Manager;
    using Assets.Scripts.General;
    using Assets.Scripts.UI.Base;
    using Assets.Scripts.UI.Customs;
    using Assets.Scripts.UI.Tips;
    using DG.Tweening;
    using LitJson;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIRedPacketCreateForm : BaseForm
    {
        [SerializeField]
        private Toggle[] _typeToggles;
        [SerializeField]
        private Toggle[] _avgToggles;
        [SerializeField]
        private NumberBar _moneyBar;
        [SerializeField]
        private NumberBar _numberBar;
        [SerializeField]
        private Text _sendWordsText;
        [SerializeField]
        private Text _moneyTip;
        [SerializeField]
        private Text _numTip;
        [SerializeField]
        private Text _redPacketShellNum;
        private int totalMoney;
        private int totalNums;
        private int sendWords;
        private ConsumableItem _shellItem;

        public override void Init()
        {
            base.Init();
            // Subscribing here keeps totalMoney and totalNums in step with the bars, since
            // SendRedPacket reads the fields, not the bars.
            this._moneyBar.OnNumberChange += new Action(this.RefreshTotalMoney);
            this._numberBar.OnNumberChange += new Action(this.RefreshTotalNums);
            for (int i = 0; i < this._typeToggles.Length; i++)
            {
                this._typeToggles[i].onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnToggleChange));
            }
            // These assignments come after the listeners are attached, so a change of value runs
            // OnToggleChange and sets up the bars for the starting type.
            this._typeToggles[0].isOn = true;
            this._typeToggles[1].isOn = false;
            this._avgToggles[0].isOn = true;
            this._avgToggles[1].isOn = false;
            // Preselects message id 1 so sendWords is never left unset before the player opens the
            // message list.
            this.ChangeSendWords(1);
            this.totalMoney = this.config.MoneyMin;
            this.totalNums = this.config.PersonMin;
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            this.RefrshItemNum();
        }

        public override void OnFormDiscover()
        {
            base.OnFormDiscover();
            this.RefrshItemNum();
        }

        /// <summary>
        /// Runs on every change of a type toggle, whether on or off. It reinitialises both bars and
        /// tips from the config of whichever type is now on, keeping the current totals as starting
        /// values.
        /// </summary>
        private void OnToggleChange(bool flag)
        {
            this._moneyBar.Init(this.totalMoney, this.config.MoneyMax, this.config.MoneyMin, this.config.MoneyStep);
            this._numberBar.Init(this.totalNums, this.config.PersonMax, this.config.PersonMin, 1);
            this._moneyTip.text = string.Format(GameConst.StringRedPackageMoneyTip, this.config.MoneyMin, this.config.MoneyMax);
            this._numTip.text = string.Format(GameConst.StringRedPackageNumTip, this.config.PersonMin, this.config.PersonMax);
        }

        /// <summary>
        /// Shows "owned/required" for the shell item. When fewer are owned than config.Consume
        /// requires, the owned part is wrapped in StringRedContent; for example, owning 0 with
        /// Consume 1 gives the formatted "0" followed by "/1".
        /// </summary>
        private void RefrshItemNum()
        {
            this._shellItem = MonoBehaviourSingleton<InventoryManager>.Instance.GetConsumableItem(0x21);
            this._redPacketShellNum.text = ((this.config.Consume > this._shellItem.CurrentAmount) ? string.Format(GameConst.StringRedContent, this._shellItem.GetAmountText()) : this._shellItem.GetAmountText()) + "/" + this.config.Consume;
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            string name = button.name;
            if (name != null)
            {
                if (!(name == "Close"))
                {
                    if (name == "Confirm")
                    {
                        this.SendRedPacket();
                        return;
                    }
                    if (name == "Notice")
                    {
                        // Passes this form so the message list can call ChangeSendWords back on
                        // it.
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRedPacketMessageForm, new object[] { this });
                    }
                    return;
                }
                base.CloseForm();
            }
        }

        private void RefreshTotalMoney()
        {
            this.totalMoney = this._moneyBar.GetAmount();
        }

        private void RefreshTotalNums()
        {
            this.totalNums = this._numberBar.GetAmount();
        }

        /// <summary>
        /// Checks run in this order and stop at the first failure: VIP level, token balance against
        /// totalMoney, the money range of the current config, an even split, then at least one
        /// shell. For example, 100 money over 3 people gives 100 % 3 = 1, so it is rejected when
        /// the second split toggle is on. A missing balance or shell opens the item-obtain form
        /// instead of a tip.
        /// </summary>
        private void SendRedPacket()
        {
            if (MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVip < this.config.VipLimit)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRedPacketVipNotEnough, true);
            }
            else
            {
                ulong tokenAmount = MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenAmount(0x232a);
                if (((ulong) ((long) this.totalMoney)) > tokenAmount)
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, new object[] { MonoBehaviourSingleton<InventoryManager>.Instance.GetTokenItem(0x232a) });
                }
                else if ((this.totalMoney < this.config.MoneyMin) || (this.totalMoney > this.config.MoneyMax))
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRedPacketTotalMoneyError, true);
                }
                else if (this._avgToggles[1].isOn && ((this.totalMoney % this.totalNums) > 0L))
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringRedPacketAvgNotEqual, true);
                }
                else if (this._shellItem.CurrentAmount < 1)
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIItemObtainForm, new object[] { this._shellItem });
                }
                else
                {
                    // Touch stays disabled until SendRedPacketServerBack runs, which blocks a
                    // second Confirm while the request is pending.
                    base.DisableFormTouch();
                    // Type and split mode are sent as 1 for the first toggle and 2 for the second.
                    ConnectServer.Instance.GetSendRedPacket(this._typeToggles[0].isOn ? 1 : 2, this.totalMoney, this.totalNums, this._avgToggles[0].isOn ? 1 : 2, this.sendWords, new Action<int, JsonData>(this.SendRedPacketServerBack));
                }
            }
        }

        private void SendRedPacketServerBack(int code, JsonData data)
        {
            // Touch is re-enabled on both success and error.
            base.EnableFormTouch();
            if (code == 0)
            {
                MonoBehaviourSingleton<InventoryManager>.Instance.RefreshServerToken(data["z"]);
                // Deducts config.Consume shells locally and then redraws the label, so the count
                // is right without another inventory fetch.
                this._shellItem.UseItem(this.config.Consume);
                this.RefrshItemNum();
                MonoBehaviourSingleton<RedPacketManager>.Instance.RequestPacketDatas();
                this.CloseForm();
            }
            else
            {
                ErrorCode.RedPacketErrorTips(code);
            }
        }

        public void ChangeSendWords(int words)
        {
            this.sendWords = words;
            this._sendWordsText.text = RedBagMsgConfig.Get(this.sendWords).Name;
        }

        /// <summary>
        /// Looked up again on every access, so any read follows the type toggle that is on at that
        /// moment.
        /// </summary>
        private RedBagConfig config
        {
            get
            {
                return RedBagConfig.Get(this._typeToggles[0].isOn ? 1 : 2);
            }
        }
    }
}
