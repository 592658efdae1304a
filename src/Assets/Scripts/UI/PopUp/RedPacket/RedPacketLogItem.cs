/*
 * Fills one red packet log row from a four-field JSON array.
 */
using System;
using Assets.Scripts.General;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.RedPacket
{
    /// <summary>
    /// 红包领取记录的一条：[发红包的玩家, 祝福语ID或文字, 领取金额, 领取时间]
    /// </summary>
    public class RedPacketLogItem : MonoBehaviour
    {
        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _sendWordText;

        [SerializeField]
        private Text _moneyText;

        [SerializeField]
        private Text _timeText;

        public void Init(JsonData data)
        {
            gameObject.SetActive(true);
            _nameText.text = data[0].ToString();
            int wordId;
            // An integer in the second field is treated as a blessing id and shown by its config
            // name; any other value is shown as written.
            _sendWordText.text = int.TryParse(data[1].ToString(), out wordId) ? RedBagMsgConfig.Get(wordId).Name : data[1].ToString();
            _moneyText.text = data[2].ToString();
            DateTime time = GameConst.UnixTimeStampToDateTime(long.Parse(data[3].ToString()));
            // Entries whose day of the year matches today's show hours and minutes; all others
            // show month and day.
            _timeText.text = time.ToString(time.DayOfYear == DateTime.Now.DayOfYear ? "HH:mm" : "MM-dd");
        }
    }
}
