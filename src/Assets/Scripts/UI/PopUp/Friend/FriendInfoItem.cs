/*
 * A row in the friend list. It shows the online state and lets the player view or remove that
 * friend. Both actions disable touch on the open friend form before calling the server, and each
 * callback enables it again before checking the code. This means any reply unlocks the form,
 * whether it succeeds or fails.
 */
using Assets.Scripts.UI.ModelStage;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.General;
using Assets.Scripts.UI.Tips;

namespace Assets.Scripts.UI.PopUp.Friend
{
    public class FriendInfoItem : BaseFriendItem
    {
        public Text OnlineText; public Text OfflineText;
        public override void Init(FriendInfo friendInfo)
        {
            base.Init(friendInfo);
            if (CalcOnlineState(friendInfo.lastOnlineTime))
            {
                OnlineText.gameObject.SetActive(true); OfflineText.gameObject.SetActive(false);
            }
            else
            {
                OnlineText.gameObject.SetActive(false); OfflineText.gameObject.SetActive(true);
            }
        }

        public void CheckUserInfo()
        {
            // Blocks input on the friend form while the request is pending. UIFriendForm must be
            // the form currently shown, because GetShowForm is used without a null check.
            MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIFriendForm).DisableFormTouch();
            ConnectServer.Instance.GetOtherUsetData(uid, GetUserDataBack);
        }

        public void RemoveFriend()
        {
            MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIFriendForm).DisableFormTouch();
            ConnectServer.Instance.FriendRemove(uid, GetFriendRemoveBack);
        }
        /// <summary>
        /// 返回删除好友
        /// </summary>
        /// <param name="Code"></param>
        /// <param name="jsonStr"></param>
        private void GetFriendRemoveBack(int Code, JsonData jsonStr)
        {
            // Touch is restored before the code is checked, so a failed removal also unlocks the
            // form.
            MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIFriendForm).EnableFormTouch();
            if (Code == 0)
            {
                // On success only this row is hidden; the friend count text is not recalculated
                // here.
                this.gameObject.SetActive(false);
            }
            else
            {
                Debug.Log("GetFriendRemoveBack Error : " + Code);
            }
        }

        /// <summary>
        /// 返回好友好友信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="jsonStr"></param>
        private void GetUserDataBack(int code, JsonData jsonStr)
        {
            MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIFriendForm).EnableFormTouch();
            if (code == 0)
            {
                // A success code with null data counts as a failure and shows a tip instead of
                // opening the form.
                if (jsonStr != null)
                {
                    //ロビー広場にモデルを削除する
                    MonoBehaviourSingleton<ModelMaker>.Instance.DestroyModel();
                    // The raw user JSON is handed straight to the user check form.
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIUserCheckForm, jsonStr);
                }
                else
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One("获取玩家数据失败，请稍后再试", true);
                }
            }
            else
            {
                Debug.LogError(code);
            }
        }
    }
}
