/*
 * Shared display logic for friend list rows. Init copies the uid and fills the avatar, frame, VIP
 * badge, level, name and score from a FriendInfo, then decides which month-card sprite, if any, to
 * show. CalcOnlineState gives subclasses an online test based on the last online time.
 */
using System;
using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Tools;

namespace Assets.Scripts.UI.PopUp.Friend
{
    public class BaseFriendItem : MonoBehaviour
    {
        public int uid;
        public Image Head_Icon; public Image HeadBox_Icon;
        public Text VipLevel; public Text Name; public Text Info;
        public GameObject VipGameObject;
        [Space(5)]
        public Image HeadBg;
        public Text Level;
        public Image MonthCard;

        /// <summary>
        /// The VIP badge and its number show only when the VIP level is above 0.
        /// </summary>
        bool showVip = true;
        public virtual void Init(FriendInfo friendInfo)
        {
            uid = friendInfo.uid;
            // avatar and headBox are ids looked up in their configs to get sprite names.
            Head_Icon.sprite = SpriteManager.Instance.GetSprite(SetHeadConfig.Get(friendInfo.avatar).Icon);
            HeadBox_Icon.sprite = SpriteManager.Instance.GetSprite(SetHeadBoxConfig.Get(friendInfo.headBox).Icon);
            showVip = friendInfo.vipLvl > 0;
            VipLevel.gameObject.SetActive(showVip);
            VipGameObject.SetActive(showVip);
            VipLevel.text = friendInfo.vipLvl.ToString();
            Level.text = DataManager.Instance.PlayerData.GetPlayerLevelText(friendInfo.level);
            Name.text = friendInfo.nickName;
            Info.text = NumberFormater.FormatNumber(friendInfo.score);
            CheckMonthCard(friendInfo.monthCard, MonthCard);
        }

        /// <summary>
        /// cardJson is an array of expiry times. save ends as the 1-based index of the last entry
        /// later than now. For example, [past, future] gives 2, [future, past] gives 1, and all
        /// past gives 0, which hides the icon. A null array hides it too.
        /// </summary>
        private void CheckMonthCard(JsonData cardJson, Image monthCard)
        {
            int save = 0;
            if (cardJson != null)
            {
                monthCard.gameObject.SetActive(true);
                int time= GameConst.SwitchUTCTime(DateTime.Now);
                for (int i = 0; i < cardJson.Count; i++)
                {
                    // Each entry is turned back into a number through its JSON text.
                    if (Int64.Parse(cardJson[i].ToJson()) > time)
                    {
                       save=i+1;
                    }
                }
                if (save <= cardJson.Count && save>0)
                {
                    monthCard.sprite = SpriteManager.Instance.GetMonthCardSprite(save);
                }
                else
                {
                    monthCard.gameObject.SetActive(false);
                }
            }
            else
            {
                monthCard.gameObject.SetActive(false);
            }            
        }

        /// <summary>
        /// A player counts as online when the difference between now, from SwitchUTCTime, and
        /// lastOnlineTime is at most 7200. A last online time later than now also counts as online.
        /// </summary>
        public bool CalcOnlineState(long lastOnlineTime)
        {
            bool state = false;
            int now = GameConst.SwitchUTCTime(DateTime.Now);
            if (now - lastOnlineTime <= 7200)
            {
                state = true;
            }
            else
            {
                state = false;
            }
            return state;
        }  
    }
}
