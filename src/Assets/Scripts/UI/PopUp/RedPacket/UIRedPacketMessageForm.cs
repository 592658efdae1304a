/*
 * Lists the selectable red packet messages and sends the chosen id back to the create form that
 * opened it. The list is built once, on the first show, from RedBagMsgConfig entries with keys up
 * to 100. Each row gets this form and reports a choice through ChangeSendWords, which forwards it
 * and closes.
 */
namespace Assets.Scripts.UI.PopUp.RedPacket
{
    using Assets.Scripts.UI.Base;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class UIRedPacketMessageForm : BaseForm
    {
        [SerializeField]
        private Transform _noticeParent;
        [SerializeField]
        private RedPacketMessageItem _noticeItem;
        private bool _init;
        private UIRedPacketCreateForm parentForm;
        private List<RedPacketMessageItem> _noticeItems = new List<RedPacketMessageItem>();

        public override void Init()
        {
            base.Init();
            this._noticeItems.Add(this._noticeItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // The opener must pass itself as the first parameter; it is replaced on each show, so
            // choices go to the latest caller.
            this.parentForm = (UIRedPacketCreateForm) param[0];
            this.InitNoticeList();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            string name = button.name;
            if ((name != null) && (name == "Close"))
            {
                base.CloseForm();
            }
        }

        private void InitNoticeList()
        {
            if (!this._init)
            {
                int num = 0;
                foreach (KeyValuePair<int, RedBagMsgConfig> pair in RedBagMsgConfig.GetDictionary())
                {
                    // Only keys of 100 or less appear. num counts kept entries, so rows stay
                    // packed with no gaps for skipped keys.
                    if (pair.Key <= 100)
                    {
                        num++;
                        if (num > this._noticeItems.Count)
                        {
                            this._noticeItems.Add(UnityEngine.Object.Instantiate<RedPacketMessageItem>(this._noticeItem, this._noticeParent));
                        }
                        this._noticeItems[num - 1].Init(pair.Key, this);
                    }
                }
                this._init = true;
            }
        }

        public void ChangeSendWords(int words)
        {
            this.parentForm.ChangeSendWords(words);
            base.CloseForm();
        }
    }
}
