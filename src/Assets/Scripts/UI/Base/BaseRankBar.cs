/*
 * Fills one ranking row from plain values and loads the avatar and frame asynchronously. It shows
 * a month-card badge from either a JSON list of expiry times or the local player's data. Clicking
 * the row asks the server for that player's data and opens the user check form with the reply.
 * SetPlayerAvatar is static so other player rows can reuse it.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Base
{
    /// <summary>
    /// 排行榜的一条：名次、头像、名字、等级、VIP、数值、公会、月卡；点击查看玩家
    /// </summary>
    public class BaseRankBar : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private Text _rankText;

        /// <summary>
        /// 前三名的名次底图
        /// </summary>
        [SerializeField]
        private Image _rankImage;

        [SerializeField]
        private AsynchronousImage _avatarImage;

        [SerializeField]
        private AsynchronousImage _frameImage;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _levelText;

        [SerializeField]
        private Text _vipText;

        [SerializeField]
        private Text _valueText;

        [SerializeField]
        private Text _guildNameText;

        [SerializeField]
        private Image _monthCardImage;

        public long PlayerId { get; private set; }

        public int Rank { get; private set; }

        /// <param name="playerName">名字</param>
        /// <param name="level">等级</param>
        /// <param name="vip">VIP等级</param>
        /// <param name="value">排行数值</param>
        /// <param name="avatar">头像及头像框</param>
        /// <param name="playerId">玩家ID</param>
        /// <param name="rank">名次</param>
        /// <param name="guildName">公会名，"0"或空为无公会</param>
        public void Init(string playerName, int level, int vip, long value, int avatar, long playerId, int rank, string guildName)
        {
            PlayerId = playerId;
            Rank = rank;

            SetPlayerAvatar(_avatarImage, _frameImage, avatar);

            _nameText.text = playerName;
            _levelText.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerLevelText(level);
            _vipText.text = GameConst.GetVipText(vip);
            _valueText.text = value.ToString();

            // A rank of 0 or below shows no number and no badge. Ranks 1 to 3 also get the ranking
            // background, so rank 2 gets GetArenaBgSprite(2) while rank 4 hides it.
            _rankText.text = rank > 0 ? rank.ToString() : string.Empty;
            if (rank > 0 && rank <= 3)
            {
                _rankImage.gameObject.SetActive(true);
                _rankImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetArenaBgSprite(rank);
            }
            else
            {
                _rankImage.gameObject.SetActive(false);
            }

            bool hasGuild = !string.IsNullOrEmpty(guildName) && guildName != "0";
            _guildNameText.gameObject.SetActive(hasGuild);
            if (hasGuild)
            {
                // The text is only written when shown, so a hidden one keeps its old string.
                _guildNameText.text = guildName;
            }
        }

        /// <summary>
        /// 显示玩家头像及头像框（avatar为头像与头像框合成的ID，无效时用默认头像）；其他显示玩家的条也用它
        /// </summary>
        public static void SetPlayerAvatar(AsynchronousImage avatarImage, AsynchronousImage frameImage, int avatar)
        {
            var playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
            // Values below 10000 are replaced by the fixed 110011 before the avatar and frame IDs
            // are derived, so a 0 from the server shows the same default head and frame.
            if (avatar < 10000)
            {
                avatar = 110011;
            }
            // PlayerData derives both IDs from one composite value. Each is then looked up in its
            // config table for the icon ID that AsynchronousImage loads.
            avatarImage.SetImage(SetHeadConfig.Get(playerData.GetPlayerAvatarId(avatar)).Icon);
            frameImage.SetImage(SetHeadBoxConfig.Get(playerData.GetPlayerFrameId(avatar)).Icon);
        }

        /// <summary>
        /// 依据月卡到期时间显示月卡
        /// </summary>
        public void CheckMonthCard(JsonData cardJson)
        {
            int type = 0;
            if (cardJson != null)
            {
                int nowTime = GameConst.SwitchUTCTime(System.DateTime.Now);
                // Each entry is an expiry time, and every unexpired one overwrites type with its
                // index plus one, so the last one wins. [past, future] gives 2 and [future, past]
                // gives 1. With none unexpired, or null JSON, type is 0 and the badge is hidden.
                for (int i = 0; i < cardJson.Count; i++)
                {
                    // The entry is turned back into JSON text and parsed as a long, so it must
                    // hold a bare number.
                    if (long.Parse(cardJson[i].ToJson()) > nowTime)
                    {
                        type = i + 1;
                    }
                }
            }
            ShowMonthCard(type);
        }

        /// <summary>
        /// 显示自己的月卡
        /// </summary>
        public void CheckMyMonthCard()
        {
            int type = 0;
            int nowTime = GameConst.SwitchUTCTime(System.DateTime.Now);
            var monthCardTime = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.MonthCardTime;
            for (int i = 0; i < monthCardTime.Length; i++)
            {
                // Uses the same last-unexpired rule as CheckMonthCard, but reads the local
                // player's MonthCardTime cast to int.
                if ((int)monthCardTime[i] > nowTime)
                {
                    type = i + 1;
                }
            }
            ShowMonthCard(type);
        }

        private void ShowMonthCard(int type)
        {
            // type selects the month-card sprite; 0 hides the image without touching its sprite.
            _monthCardImage.gameObject.SetActive(type > 0);
            if (type > 0)
            {
                _monthCardImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetMonthCardSprite(type);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Click();
        }

        /// <summary>
        /// 点击：查看该玩家
        /// </summary>
        public virtual void Click()
        {
            ConnectServer.Instance.GetOtherUsetData(PlayerId, GetUserDataBack);
        }

        private void GetUserDataBack(int code, JsonData jsonData)
        {
            // A non-zero code only logs the code. The form opens only on 0, with the raw reply
            // passed as its parameter.
            if (code != 0)
            {
                Debug.LogError(code);
                return;
            }
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIUserCheckForm, jsonData);
        }
    }
}
