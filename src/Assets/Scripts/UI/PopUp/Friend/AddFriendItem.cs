/*
 * A row in the add-friend list. It shows whether the player is online, and whether a request has
 * already been sent, in which case the sent marker replaces the add button. ApplyFriend sends a
 * friend request for this row's uid. On a success code the callback swaps the button for the
 * marker; any other code is only logged.
 */
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Friend
{
    public class AddFriendItem : BaseFriendItem
    {
        public Button AddFriend;
        public Transform HasAddTrans;
        public Text OnlineText;
        public Text OfflineText;
        public override void Init(FriendInfo friendInfo)
        {
            base.Init(friendInfo);
            // The online test comes from BaseFriendItem.CalcOnlineState.
            if (CalcOnlineState(friendInfo.lastOnlineTime))
            {
                OnlineText.gameObject.SetActive(true); OfflineText.gameObject.SetActive(false);
            }
            else
            {
                OnlineText.gameObject.SetActive(false); OfflineText.gameObject.SetActive(true);
            }
            // State 1 shows the sent marker in place of the add button.
            if (friendInfo.state == 1)
            {
                AddFriend.gameObject.SetActive(false); HasAddTrans.gameObject.SetActive(true);
            }
            else
            {
                AddFriend.gameObject.SetActive(true); HasAddTrans.gameObject.SetActive(false);
            }
        }

        public void ApplyFriend()
        {
            // uid was set by BaseFriendItem.Init, so Init must have run before the button is used.
            ConnectServer.Instance.FriendApply(uid, GetFriendApply);
        }

        private void GetFriendApply(int Code, JsonData jsonStr)
        {
            // Only code 0 changes the row; on failure the add button stays visible.
            if (Code == 0)
            {
                AddFriend.gameObject.SetActive(false);
                HasAddTrans.gameObject.SetActive(true);
            }
            else
            {
                Debug.Log("GetFriendApply Error : " + Code);
            }
        }
    }
}
