/*
 * Shows two tabbed lists of transport records fetched from the server one after the other.
 * OnFormShow selects the first tab and requests record type 0. When that reply succeeds,
 * AsyncLogData fills the first list, and the type 1 request follows, whose reply fills the second
 * list. Rows are pooled per list: the scene rows seed each pool in Init, extra rows are cloned as
 * needed, and surplus rows are hidden rather than destroyed.
 */
using System.Collections.Generic;

using LitJson;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Transport
{
    public class UITransportLogListForm : Base.BaseForm
    {
        [SerializeField]
        private GameObject _transportLogPanel;

        [SerializeField]
        private GameObject _robLogPanel;
        [SerializeField]
        private Transform _transportLogParent;
        [SerializeField]
        private Transform _robLogParent;

        [SerializeField]
        private Toggle[] _logToggles;

        [SerializeField]
        private TransportLogItem _transportLogItem;

        [SerializeField]
        private TransportLogItem _rogLogItem;

        [SerializeField]
        private GameObject _noneLog1;

        [SerializeField]
        private GameObject _noneLog2;

        List<TransportLogItem> transportLogItems = new List<TransportLogItem>();
        List<TransportLogItem> robLogItems = new List<TransportLogItem>();

        public override void Init()
        {
            base.Init();
			// The scene rows act both as the first pooled entry and as the template for clones, so
			// Init must run before AsyncLogData.
			transportLogItems.Add (_transportLogItem);
			robLogItems.Add (_rogLogItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);

            // OnToggleValueChange is called directly so the panels match even when the toggle was
            // already on and raised no change event.
            _logToggles[0].isOn = true;
            OnToggleValueChange();
            GetTransportLogList();
            
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);

            switch (button.name)
            {
                case "Close":
                    {
                        CloseForm();
                        break;
                    }
            }
        }

        /// <summary>
        /// Each panel follows its own toggle, so at least two toggles are required.
        /// </summary>
        public void OnToggleValueChange()
        {
            _transportLogPanel.SetActive(_logToggles[0].isOn);
            _robLogPanel.SetActive(_logToggles[1].isOn);
        }

        void GetTransportLogList()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetTransportRecord(0,ServerTransportLogBack);
        }

        void GetRobTransportLogList()
        {
            DisableFormTouch();
            ConnectServer.Instance.GetTransportRecord(1, ServerRobLogBack);
        }

        void ServerTransportLogBack(int code,JsonData data)
        {
            EnableFormTouch();
            if(code != 0)
            {
                ErrorCode.TransportErrorTips(code);
            }
            else
            {
				// The rob records are requested only after this reply succeeds; a failed first
				// request leaves the second list as it was.
				AsyncLogData(data, 0);
				GetRobTransportLogList();
            }
        }

        /// <summary>
        /// Type 0 selects the transport pool, template and parent; any other value selects the rob
        /// ones. With 2 pooled rows and 5 records, 3 clones are added and all 5 are shown; with 5
        /// rows and 2 records, rows 2 to 4 are hidden.
        /// </summary>
        void AsyncLogData(JsonData data, int type)
        {
            if (type == 0)
                _noneLog1.SetActive(data.Count <= 0);
            else
                _noneLog2.SetActive(data.Count <= 0);

            var items = type == 0 ? transportLogItems : robLogItems;
            var item = type == 0 ? _transportLogItem : _rogLogItem;
            var parent = type == 0 ? _transportLogParent : _robLogParent;
            for (int i = items.Count; i < data.Count; i++)
            {
                items.Add(Instantiate(item, parent));
            }

            for (int i = data.Count; i < items.Count; i++)
            {
                items[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < data.Count; i++)
            {
                items[i].gameObject.SetActive(true);
                items[i].Init(data[i]);
            }
        }

        void ServerRobLogBack(int code, JsonData data)
        {
            EnableFormTouch();
            if (code != 0)
            {
                ErrorCode.TransportErrorTips(code);
            }
            else
            {
                AsyncLogData(data, 1);
            }
        }
    }
}
