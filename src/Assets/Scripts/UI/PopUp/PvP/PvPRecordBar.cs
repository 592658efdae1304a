/*
 * Fills one PK record row from a JSON array holding a win flag, who started the fight, the rival's
 * name, an avatar and a Unix timestamp; it only shows and has no click handling.
 */
using System;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PvP
{
    /// <summary>
    /// PK记录的一条：[是否胜利, 是否主动挑战, 对手名字, 对手头像, 时间]
    /// </summary>
    public class PvPRecordBar : MonoBehaviour
    {
        [SerializeField]
        private AsynchronousImage _avatarImage;

        [SerializeField]
        private AsynchronousImage _playerFrameImage;

        [SerializeField]
        private Text _recordText;

        [SerializeField]
        private Text _timeText;

        [SerializeField]
        private GameObject _winGameObject;

        [SerializeField]
        private GameObject _failedGameObject;

        public void Init(JsonData jsonData)
        {
            bool win = (int)jsonData[0] == 1;
            bool attack = (int)jsonData[1] == 1;
            string rivalName = jsonData[2].ToString();

            BaseRankBar.SetPlayerAvatar(_avatarImage, _playerFrameImage, (int)jsonData[3]);
            _winGameObject.SetActive(win);
            _failedGameObject.SetActive(!win);

            string recordString;
            // The two flags pick one of four texts: the Record1 strings when the player attacked,
            // the Record2 strings otherwise, each in a win and a loss version, with the rival's
            // name filled in.
            if (attack)
            {
                recordString = string.Format(win ? GameConst.StringPkWinRecord1 : GameConst.StringPkFailedRecord1, rivalName);
            }
            else
            {
                recordString = string.Format(win ? GameConst.StringPkWinRecord2 : GameConst.StringPkFailedRecord2, rivalName);
            }
            _recordText.text = recordString;

            var time = GameConst.UnixTimeStampToDateTime(long.Parse(jsonData[4].ToJson()));
            // A record whose day of the year matches today's shows hour and minute; any other
            // shows month and day.
            _timeText.text = time.ToString((time.DayOfYear == DateTime.Now.DayOfYear) ? "HH:mm" : "MM-dd");
        }
    }
}
