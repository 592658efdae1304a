/*
 * A row in the incoming friend request list. AgreeFriendReq passes its argument to the server
 * together with this row's uid, and on a success code the row hides itself whatever value was
 * passed.
 */
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Friend
{
    public class FriendReqItem : BaseFriendItem
    {
        public override void Init(FriendInfo friendInfo)
        {
            base.Init(friendInfo);
        }

        /// <summary>
        /// The agree value comes from the button that calls this, so one method can serve more than
        /// one button.
        /// </summary>
        public void AgreeFriendReq(int agree)
        {
            ConnectServer.Instance.FriendAgree(uid, agree, GetFriendAgreeBack);
        }

        private void GetFriendAgreeBack(int Code, JsonData jsonStr)
        {
            if (Code == 0)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                Debug.Log("GetFriendAgreeBack Error : " + Code);
            }
        }
    }
}
