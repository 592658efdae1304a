/*
 * Fills one row of the defence score ranking from a server JSON array. Index 0 is the name, 1 the
 * score, 6 an id used to look up the avatar and frame, 7 the VIP level and 8 a list of month-card
 * expiry times. The month-card badge shows the highest tier that hasn't expired, and the VIP badge
 * shows only for a positive level.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Asynchronous;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.DefendHome
{
    public class DefenceScoreRank : MonoBehaviour
    {
        [SerializeField]
        private Text _rankText;
        [SerializeField]
        private Image _rankBgImage;
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _scoreText;

        [SerializeField]
        private AsynchronousImage Head_Icon;
        [SerializeField]
        private AsynchronousImage HeadBg;

        public GameObject VipGameObject;

        public Image rankMonthCard;

        public Text VipLevel;

        private bool showVip = true;

        public void Init(int rank, JsonData data)
        {
            _rankText.text = rank.ToString();
            _nameText.text = data[0].ToString();
            // The score is read as JSON text, parsed with int.Parse and then shortened by
            // NumberFormater for display.
            _scoreText.text = NumberFormater.FormatNumber(int.Parse(data[1].ToJson()));

            // Avatar and frame are only set when Head_Icon is assigned; HeadBg is then assumed to
            // be assigned too.
            if (Head_Icon != null)
            {
                Head_Icon.SetImage(SetHeadConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerAvatarId(int.Parse(data[6].ToString()))).Icon);
                HeadBg.SetImage(SetHeadBoxConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerFrameId(int.Parse(data[6].ToString()))).Icon);
            }
            CheckMonthCard(data[8], rankMonthCard);

            int vip = (int)data[7];

            // A level of 0 or less hides both the number and the VIP badge.
            showVip = vip > 0;

            VipLevel.text = vip.ToString();
            VipLevel.gameObject.SetActive(showVip);
            VipGameObject.SetActive(showVip);


        }

        /// <summary>
        /// Treats each entry as an expiry time, compares it with the current time converted by
        /// SwitchUTCTime, and keeps index + 1 of the last entry still in the future as the tier.
        /// For example, [past, future, past] gives tier 2. A null list, or one where every entry
        /// has expired (tier 0), hides the badge.
        /// </summary>
        public void CheckMonthCard(JsonData cardJson, Image monthCard)
        {
            int cardtier = 0;

            if (cardJson != null)
            {
                monthCard.gameObject.SetActive(true);


                int nowTime = GameConst.SwitchUTCTime(System.DateTime.Now);

                for (int i = 0; i < cardJson.Count; i++)
                {
                    if (long.Parse(cardJson[i].ToJson()) > nowTime) //合法的
                    {
                        cardtier = i + 1;
                    }
                }
                if (cardtier <= cardJson.Count && cardtier > 0)
                {

                    monthCard.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetMonthCardSprite(cardtier);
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

    }
}
