using System;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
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
            var playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
            bool win = (int)jsonData[0] == 1;
            bool attack = (int)jsonData[1] == 1;
            string rivalName = jsonData[2].ToString();
            int avatar = (int)jsonData[3];
            if (avatar < 10000)
            {
                avatar = 110011;
            }

            _avatarImage.SetImage(SetHeadConfig.Get(playerData.GetPlayerAvatarId(avatar)).Icon);
            _playerFrameImage.SetImage(SetHeadBoxConfig.Get(playerData.GetPlayerFrameId(avatar)).Icon);
            _winGameObject.SetActive(win);
            _failedGameObject.SetActive(!win);

            string recordString;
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
            _timeText.text = time.ToString((time.DayOfYear == DateTime.Now.DayOfYear) ? "HH:mm" : "MM-dd");
        }
    }
}
