/*
 * Lists the activities whose rewards can still be recovered. Each server reply rebuilds the rows
 * from a pool of ResourceRecoveryItem copies, shows an empty marker when none are left, and then
 * tells the main form to hide its recovery button. Clicks on row buttons are routed back here and
 * passed on to the row they belong to.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Data;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.Forms.Main;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.Recovery
{
    /// <summary>
    /// 资源找回：列出昨天未完成的玩法，花金币或钻石找回奖励（打开参数为主界面）
    /// </summary>
    public class UIResourceRecoveryForm : BaseForm
    {
        [SerializeField]
        private ResourceRecoveryItem _recoveryItem;

        [SerializeField]
        private GameObject _emptyGameObject;

        private readonly List<ResourceRecoveryItem> _recoveryItems = new List<ResourceRecoveryItem>();

        private UIMainForm _mainForm;

        public override void Init()
        {
            base.Init();
            // The scene's template row is the pool's first element, so it serves as the first row
            // as well as the source of copies.
            _recoveryItems.Add(_recoveryItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // The main form is optional; without it, the recovery button is never hidden from
            // here.
            _mainForm = param != null && param.Length > 0 ? param[0] as UIMainForm : null;
            ReqRecoveryData();
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            for (int i = 0; i < _recoveryItems.Count; i++)
            {
                _recoveryItems[i].Recycle();
            }
        }

        /// <summary>
        /// 请求可找回的资源（找回后由确认界面调用刷新）
        /// </summary>
        public void ReqRecoveryData()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetResourcesRecoveryInfo(RecoveryInfoBack);
        }

        private void RecoveryInfoBack(int code, JsonData jsonData)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.ErrorTip(code);
                CloseForm();
                return;
            }

            List<RecoveryData> datas = new List<RecoveryData>(jsonData.Count);
            for (int i = 0; i < jsonData.Count; i++)
            {
                RecoveryData data = new RecoveryData(jsonData[i]);
                // Only entries with something left pass: TotalCount 3 with YesterdayCount 1 is
                // kept, while 3 with 3 is dropped.
                if (data.TotalCount > data.YesterdayCount)
                {
                    datas.Add(data);
                }
            }

            AddListItems(_recoveryItems, _recoveryItem, datas.Count);
            // The loop runs over the whole pool, which can be longer than the new list after a
            // refresh; rows past the list are recycled and hidden.
            for (int i = 0; i < _recoveryItems.Count; i++)
            {
                if (i < datas.Count)
                {
                    _recoveryItems[i].Init(datas[i], this);
                    // Handlers are assigned rather than added, so hooking the same buttons again
                    // on each refresh leaves each one with a single OnClick; inactive buttons are
                    // included.
                    foreach (var button in _recoveryItems[i].GetComponentsInChildren<UnityEngine.UI.Button>(true))
                    {
                        EventTriggerListener.Get(button.gameObject).OnClick = OnClick;   // the copies' buttons too
                    }
                }
                else
                {
                    _recoveryItems[i].Recycle();
                    _recoveryItems[i].gameObject.SetActive(false);
                }
            }

            _emptyGameObject.SetActive(datas.Count == 0);
            if (datas.Count == 0 && _mainForm != null)
            {
                _mainForm.UpdateShowResourceRecoveryBtn(false);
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
                default:
                    // Any button other than Close is traced up to its row. A button outside every
                    // row is ignored, and a row that cannot recover ignores every button except
                    // CannotRecovery.
                    ResourceRecoveryItem item = button.GetComponentInParent<ResourceRecoveryItem>();
                    if (item == null)
                    {
                        break;
                    }
                    if (button.name == "CannotRecovery")
                    {
                        item.CannotRecorvery();
                    }
                    else if (item.CanRecovery)
                    {
                        item.Recovery();
                    }
                    break;
            }
        }
    }
}
