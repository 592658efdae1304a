using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Customs;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.RedDotTip;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Mail
{
    /// <summary>
    /// 邮箱：邮件列表，选中阅读，领取附件（单封/全部），删除已领取的邮件
    /// </summary>
    public class UIMailBoxForm : BaseForm
    {
        /// <summary>
        /// 邮件项模板
        /// </summary>
        [SerializeField]
        private MailItem _mailItem;

        /// <summary>
        /// 选中邮件的内容面板
        /// </summary>
        [SerializeField]
        private GameObject _mailInfo;

        [SerializeField]
        private Text _mailTitle;

        [SerializeField]
        private Text _mailContent;

        [SerializeField]
        private Transform _attachmentParent;

        [SerializeField]
        private Text _emptyTip;

        private readonly List<MailItem> _mailItems = new List<MailItem>();

        private readonly List<DisplayRewardItemIcon> _attachmentIcons = new List<DisplayRewardItemIcon>();

        private MailItem _selected;

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            ShowMails((JsonData)param[0]);
        }

        public override void OnFormHide()
        {
            // Icons go back to the pool before the base hide runs.
            RecycleAttachments();
            base.OnFormHide();
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
                case "Receive":
                    if (_selected == null)
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPMAIL_SELECTMAIL, true);
                    }
                    else
                    {
                        Receive(_selected);
                    }
                    break;
                case "ReceiveAll":
                    // Only active items count, because the list may hold inactive entries.
                    if (!_mailItems.Exists(item => item.gameObject.activeSelf && item.HaveAttachment))
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPMAIL_ALLGET, true);
                        break;
                    }
                    DisableFormTouch();
                    // Id 0 asks the server to claim every mail at once.
                    ConnectServer.Instance.GetMailReceive(0, ReceiveBack);
                    break;
                case "Delete":
                    if (_selected == null)
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPMAIL_SELECTMAIL, true);
                    }
                    else if (_selected.HaveAttachment)
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPMAIL_GETMAILFIRST, true);
                    }
                    else
                    {
                        DisableFormTouch();
                        ConnectServer.Instance.GetMailRemove(_selected.Id, RemoveBack);
                    }
                    break;
            }
        }

        private void ShowMails(JsonData mails)
        {
            // The list is rebuilt, so any old selection may point at a reused item.
            _selected = null;
            ShowListItems(_mailItems, _mailItem, mails.Count, (item, index) =>
            {
                item.InitItem(mails[index], index);
                item.ButtonReceive.SetActive(item.HaveAttachment);
                EventTriggerListener.Get(item.ButtonSelect).OnClick = OnSelect;
                // Each row's button finds its own MailItem through the parent, so one handler
                // serves every row.
                EventTriggerListener.Get(item.ButtonReceive).OnClick = button => Receive(button.GetComponentInParent<MailItem>());
            });
            _emptyTip.text = mails.Count == 0 ? ErrorCode.TIPMAIL_NULL : string.Empty;
            ShowSelected();
        }

        private void OnSelect(GameObject button)
        {
            // The selection is set before the reply, and ReadBack then applies the server's state
            // to it.
            _selected = button.GetComponentInParent<MailItem>();
            DisableFormTouch();
            ConnectServer.Instance.GetMailRead(_selected.Id, ReadBack);
        }

        private void ReadBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != (int)ErrorCode.ERROR_SUCCESS)
            {
                ErrorCode.ErrorTip(code);
                return;
            }
            // jsonData[1] carries the mail's new state.
            _selected.State = (int)jsonData[1];
            RefreshItem(_selected);
            RefreshRedDot();
            ShowSelected();
        }

        private void Receive(MailItem item)
        {
            if (!item.HaveAttachment)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPMAIL_ALLGET, true);
                return;
            }
            DisableFormTouch();
            ConnectServer.Instance.GetMailReceive(item.Id, ReceiveBack);
        }

        private void ReceiveBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != (int)ErrorCode.ERROR_SUCCESS)
            {
                // Every failure shows the all-claimed tip, whatever the code.
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIPMAIL_ALLGET, true);
                return;
            }
            MonoBehaviourSingleton<InventoryManager>.Instance.AddItemByJson(jsonData["d"], true);
            // "m" lists the ids of the claimed mails, and each is marked claimed (state 2).
            JsonData claimed = jsonData["m"];
            for (int i = 0; i < claimed.Count; i++)
            {
                MailItem item = _mailItems.Find(mail => mail.gameObject.activeSelf && mail.Id == (int)claimed[i]);
                item.State = 2;
                RefreshItem(item);
            }
            RefreshRedDot();
            ShowSelected();
        }

        /// <summary>
        /// 没有未读或未领取的邮件时，邮件红点熄灭并重新向服务器询问
        /// </summary>
        private void RefreshRedDot()
        {
            // The mail red dot stays lit while any active mail is unread or still has attachments.
            if (!_mailItems.Exists(mail => mail.gameObject.activeSelf && (mail.State == 0 || mail.HaveAttachment)))
                MonoBehaviourSingleton<RedTipControl>.Instance.SetServerRedDotDirty(RedDotType.MailRed);   // off, and asked again
        }

        private void RemoveBack(int code, JsonData jsonData)
        {
            if (code != (int)ErrorCode.ERROR_SUCCESS)
            {
                EnableFormTouch();
                ErrorCode.ErrorTip(code);
                return;
            }
            // After a delete the whole list is fetched again. ListBack re-enables touch even on
            // failure.
            ConnectServer.Instance.GetMailList(ListBack);
        }

        private void ListBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code == (int)ErrorCode.ERROR_SUCCESS)
            {
                ShowMails(jsonData);
            }
        }

        private void RefreshItem(MailItem item)
        {
            item.RefreshItemUI();
            item.ButtonReceive.SetActive(item.HaveAttachment);
        }

        /// <summary>
        /// 显示选中邮件的标题、内容和附件
        /// </summary>
        private void ShowSelected()
        {
            // Old icons are cleared first so that changing the selection never stacks attachments.
            RecycleAttachments();
            _mailInfo.SetActive(_selected != null);
            if (_selected == null)
            {
                return;
            }
            // The title comes from the row's label, which RefreshItemUI set.
            _mailTitle.text = _selected.Text_Name.text;
            _mailContent.text = _selected.Content;
            if (!_selected.HaveAttachment)
            {
                return;
            }
            foreach (BaseItem item in ItemTransformer.TransformItems(_selected.AttachmentJson))
            {
                DisplayRewardItemIcon icon = MonoBehaviourSingleton<PoolHandler>.Instance.GetDisplayItemIcon(_attachmentParent);
                icon.Init(item, true);
                _attachmentIcons.Add(icon);
            }
        }

        private void RecycleAttachments()
        {
            foreach (DisplayRewardItemIcon icon in _attachmentIcons)
            {
                icon.Recycle();
                MonoBehaviourSingleton<PoolHandler>.Instance.RecycleItemIcon(icon);
            }
            _attachmentIcons.Clear();
        }
    }
}
