/*
 * Plain data for one player row, filled by UIFriendForm.ConvertFriendByJson. What state means
 * depends on which list the row came from.
 */
using UnityEngine;


namespace Assets.Scripts.UI.PopUp.Friend
{
    public class FriendInfo
    {
        public int uid;
        public int level;
        public string nickName;
        public int vipLvl;
        public int avatar;
        public int headBox;
        public int score;
        public LitJson.JsonData monthCard;
        public long lastOnlineTime;
        public int state;
    }
}
