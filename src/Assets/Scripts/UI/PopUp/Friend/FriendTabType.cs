/*
 * Tabs of the friend view: friend list, adding friends and friend requests.
 */
namespace Assets.Scripts.UI.PopUp.Friend
{
    /// <summary>
    /// 好友界面的页签
    /// </summary>
    public enum FriendTabType
    {
        FriendInfo,
        AddFriend,
        FriendReq
    }
}
