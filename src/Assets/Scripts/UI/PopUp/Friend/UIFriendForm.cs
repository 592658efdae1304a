/*
 * Friend window with three tabs: friends, players to add, and incoming requests. Turning on a
 * tab's toggle shows its panel and asks the server for list type 1, 2 or 3. The matching callback
 * fills a pool of row items that is seeded with the scene template and grown by cloning, and
 * ConvertFriendByJson decodes each row. The add tab also has a refresh button with a countdown
 * driven by a coroutine. Hiding the form turns every toggle off, so the next show's toggle change
 * fires and loads the data again.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Assets.Scripts.UI.PopUp.Friend
{
    /// <summary>
    /// 好友界面
    /// </summary>
    public class UIFriendForm : BaseForm
    {
        public Toggle FriendInfoTog;
        public Toggle AddFriendTog;
        public Toggle FriendReqTog;

        public Button RefreshFriend;

        /// <summary>
        /// Panels indexed as 0 friends, 1 add, 2 requests, matching the three toggle handlers.
        /// </summary>
        public Transform[] FriendPanelTrans;

        public Transform NoFriendTransform;

        public Transform FriendInfoGridTransform;
        public Transform FriendAddGridTransform;
        public Transform FriendReqGridTransform;

        public Text FriendCounText;

        public Text RefreshWaitText;

        /// <summary>
        /// Seconds left before the refresh wait marker is hidden; above 0 means a countdown is
        /// running.
        /// </summary>
        int RefreshFriendTime;

        public Transform RefreshWaitTransform;

        [SerializeField]
        int RefreshRate = 10;

        [SerializeField]
        FriendInfoItem _friendInfoItem;

        [SerializeField]
        AddFriendItem _addFriendItem;

        [SerializeField]
        FriendReqItem _friendReqItem;

        /// <summary>
        /// Each pool starts with its scene template at index 0, added in Init. Items are grown by
        /// cloning and hidden when unused, never destroyed.
        /// </summary>
        private List<FriendInfoItem> _friendInfoItems = new List<FriendInfoItem>();
        private List<AddFriendItem> _addFriendItems = new List<AddFriendItem>();
        private List<FriendReqItem> _friendReqItems = new List<FriendReqItem>();

        public override void Init()
        {
            base.Init();
            // Listeners are registered once here, so later show and hide cycles do not add them
            // again.
            InitPageClick();

            _friendInfoItems.Add(_friendInfoItem);
            _addFriendItems.Add(_addFriendItem);
            _friendReqItems.Add(_friendReqItem);
        }

        public override void OnFormShow(params object[] param)
        {
            base.OnFormShow(param);
            // The friend tab is turned on here; the data request happens in its toggle handler.
            ShowFriendTab(FriendTabType.FriendInfo);
        }

        public override void OnFormHide()
        {
            base.OnFormHide();
            // Setting every toggle to false hides all panels. It also makes sure the next isOn =
            // true is a real change, because Unity toggles fire onValueChanged only when the value
            // changes.
            HideFriendTab();
        }

        private void InitPageClick()
        {
            FriendInfoTog.onValueChanged.AddListener(FriendInfoTogChanged);
            AddFriendTog.onValueChanged.AddListener(AddFriendTogChanged);
            FriendReqTog.onValueChanged.AddListener(FriendReqTogChanged);
            RefreshFriend.onClick.AddListener(RefreshAddFriend);
        }

        private void ShowFriendTab(FriendTabType tab)
        {
            switch (tab)
            {
                case FriendTabType.FriendInfo:
                    FriendInfoTog.isOn = true;
                    break;
                case FriendTabType.AddFriend:
                    AddFriendTog.isOn = true;
                    break;
                case FriendTabType.FriendReq:
                    FriendReqTog.isOn = true;
                    break;
            }
        }

        private void HideFriendTab()
        {
            FriendInfoTog.isOn = false;
            AddFriendTog.isOn = false;
            FriendReqTog.isOn = false;
        }

        public override void OnClick(GameObject button)
        {
            base.OnClick(button);
            switch (button.name)
            {
                case "Close":
                    CloseForm();
                    break;
            }
        }

        /// <summary>
        /// 好友列表
        /// </summary>
        /// <param name="isOn"></param>
        private void FriendInfoTogChanged(bool isOn)
        {
            // The empty-list notice is reset on every change and shown again by GetFriendList only
            // when the list is empty.
            NoFriendTransform.gameObject.SetActive(false);
            FriendPanelTrans[0].gameObject.SetActive(isOn);
            if (isOn)
            {
               // List type 1 means friends; ConvertFriendByJson must be given the same type to
               // read the row layout correctly.
               ConnectServer.Instance.GetFriendInfo(1, GetFriendList);
            }
        }

        /// <summary>
        /// 加好友
        /// </summary>
        /// <param name="isOn"></param>
        private void AddFriendTogChanged(bool isOn)
        {
            FriendPanelTrans[1].gameObject.SetActive(isOn);
            if (isOn)
            {
                ConnectServer.Instance.GetFriendInfo(2, GetAddFriendList);
                // The wait marker shows again only if a countdown started earlier is still
                // running.
                RefreshWaitTransform.gameObject.SetActive(RefreshFriendTime > 0);
            }
        }

        //刷新加好友
        private void RefreshAddFriend()
        {
            // The refreshed list comes back through the same callback as the add tab's normal
            // load.
            ConnectServer.Instance.FriendRefresh(GetAddFriendList);
            RefreshFriendTime = RefreshRate;
            RefreshWaitTransform.gameObject.SetActive(true);
            RefreshWaitText.text = "(" + RefreshFriendTime + ")";
            StartCoroutine(WaitRefresh());
        }
        //刷新等待时间
        private IEnumerator WaitRefresh()
        {
            // Ticks RefreshRate times, one second apart. With RefreshRate 10 the text goes "(10)",
            // "(9)" … "(0)", and then the marker is hidden.
            for (int i = RefreshRate; i > 0; --i)
            {
                yield return new WaitForSeconds(1f);
                RefreshFriendTime -= 1;
                RefreshWaitText.text = "(" + RefreshFriendTime + ")";
            }
            // The marker is hidden only if the shared counter reached 0, since the counter can be
            // reset while this runs.
            if (RefreshFriendTime <= 0)
            {
                RefreshWaitTransform.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 好友申请
        /// </summary>
        /// <param name="isOn"></param>
        private void FriendReqTogChanged(bool isOn)
        {
            FriendPanelTrans[2].gameObject.SetActive(isOn);
            if (isOn)
            {
                // List type 3 means incoming requests.
                ConnectServer.Instance.GetFriendInfo(3, GetFriendRequestList);
            }
        }

        /// <summary>
        /// 获取好友列表
        /// </summary>
        /// <param name="Code"></param>
        /// <param name="jsonStr"></param>
        private void GetFriendList(int Code, JsonData jsonStr)
        {
            if (Code == 0)
            {
                int count = jsonStr.Count;
                // Shown as count over 50; for example, 12 friends gives "12/50".
                FriendCounText.text = count + "/50";
                // An empty list shows the notice and hides every pooled row, template included.
                if (count == 0)
                {
                    NoFriendTransform.gameObject.SetActive(true);
                    for (int j = 0; j < _friendInfoItems.Count; j++)
                    {
                        _friendInfoItems[j].gameObject.SetActive(false);
                    }
                    return;
                }
                //先填充
                for (int i = FriendInfoGridTransform.childCount; i < count; i++)
                {
                    _friendInfoItems.Add(Instantiate(_friendInfoItem, FriendInfoGridTransform));
                }
                // Rows left over from a longer earlier list are hidden.
                for (int j = count; j < _friendInfoItems.Count; j++)
                {
                    _friendInfoItems[j].gameObject.SetActive(false);
                }
                //再初始化数据
                for (int k = 0; k < count; k++)
                {
                    var friendInfoItem = _friendInfoItems[k];
                    friendInfoItem.gameObject.SetActive(true);
                    // Type 1 tells the decoder that column 7 holds the last online time.
                    friendInfoItem.Init(ConvertFriendByJson(1, jsonStr[k]));
                }
            }
            else
            {
                //没有好友列表返回
                CloseForm();
                Debug.Log("GetFriendList Error : " + Code);
            }
        }
        /// <summary>
        /// 获取加好友数据
        /// </summary>
        /// <param name="Code"></param>
        /// <param name="jsonStr"></param>
        private void GetAddFriendList(int Code, JsonData jsonStr)
        {
            if (Code == 0)
            {
                // An empty list just hides all rows; this tab has no empty notice.
                int count = jsonStr.Count;
                //先填充
                for (int i = FriendAddGridTransform.childCount; i < count; i++)
                {
                    _addFriendItems.Add(Instantiate(_addFriendItem, FriendAddGridTransform));
                }
                for (int j = count; j < _addFriendItems.Count; j++)
                {
                    _addFriendItems[j].gameObject.SetActive(false);
                }
                //再初始化数据
                for (int k = 0; k < count; k++)
                {
                    var addFriendItem = _addFriendItems[k];
                    addFriendItem.gameObject.SetActive(true);
                    // Type 2 rows carry both the last online time and a state.
                    addFriendItem.Init(ConvertFriendByJson(2, jsonStr[k]));
                }
            }
            else
            {
                //没有好友列表返回
                CloseForm();
                Debug.Log("GetAddFriendList Error : " + Code);
            }
        }
        /// <summary>
        /// 获取好友申请信息
        /// </summary>
        /// <param name="Code"></param>
        /// <param name="jsonStr"></param>
        private void GetFriendRequestList(int Code, JsonData jsonStr)
        {
            if (Code == 0)
            {
                int count = jsonStr.Count;
                //先填充
                for (int i = FriendReqGridTransform.childCount; i < count; i++)
                {
                    _friendReqItems.Add(Instantiate(_friendReqItem, FriendReqGridTransform));
                }
                for (int j = count; j < _friendReqItems.Count; j++)
                {
                    _friendReqItems[j].gameObject.SetActive(false);
                }
                //再初始化数据
                for (int k = 0; k < count; k++)
                {
                    var friendReqItem = _friendReqItems[k];
                    friendReqItem.gameObject.SetActive(true);
                    // Type 3 rows carry a state but no online time, so lastOnlineTime stays 0.
                    friendReqItem.Init(ConvertFriendByJson(3, jsonStr[k]));
                }
            }
            else
            {
                //没有好友列表返回
                CloseForm();
                Debug.Log("FriendRequestList Error : " + Code);
            }
        }

        /// <summary>
        /// 把Json 转换成对应的对象。方便添加数据
        /// </summary>
        /// <param name="type"></param>
        /// <param name="jsonData"></param>
        /// <returns></returns>
        private FriendInfo ConvertFriendByJson(int type, JsonData jsonData)
        {
            // Each row is a positional array: 0 uid, 1 level, 2 name, 3 VIP level, 4 packed avatar
            // and frame, 5 score, 6 month-card array. Later columns depend on type.
            FriendInfo friendInfo = new FriendInfo();
            friendInfo.uid = (int)(jsonData[0]);
            friendInfo.level = (int)(jsonData[1]);
            friendInfo.nickName = (string)(jsonData[2]);
            friendInfo.vipLvl = (int)(jsonData[3]);
            // Column 4 packs two ids: the avatar is the low four digits and the frame is the rest.
            // For example, 30012 gives avatar 12 and frame 3.
            friendInfo.avatar = (int)(jsonData[4])% 10000;
            friendInfo.headBox = (int)(jsonData[4]) / 10000;
            friendInfo.score = (int)(jsonData[5]);
            friendInfo.monthCard = jsonData[6];
            // Rewrites each month-card entry of the row's own JSON as an int value; a row without
            // column 6 throws here.
            for (int i = 0; i < jsonData[6].Count; i++)
            {
                friendInfo.monthCard[i] = (int)jsonData[6][i];
            }
            if (type == 1)
            {
                // Type 1, the friend list, has the last online time in column 7.
                friendInfo.lastOnlineTime =(int)jsonData[7];
            }
            else if (type == 2)
            {
                // Type 2, the add list, has the last online time in column 7 and the state in
                // column 8.
                friendInfo.lastOnlineTime = (int)jsonData[7];
                friendInfo.state = (int)jsonData[8];
            }
            else
            {
                // Any other type, so 3 for requests, has the state in column 7.
                friendInfo.state = (int)jsonData[7];
            }
            return friendInfo;
        }
    }
}
