/*
 * Turns one chest record from a JSON array into a text line and a time label. A chest item is
 * taken from the pool only to read its colored name, then returned at once; the record type picks
 * the message format.
 */
using System;
using Assets.Scripts.Core.Items;
using Assets.Scripts.Core.Pools;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PvP
{
    /// <summary>
    /// PK界面的宝箱动态：[类型(0获得宝箱,1抢到宝箱,2宝箱被抢), 玩家名字, 宝箱物品ID, 时间]
    /// </summary>
    public class PkRecordBar : MonoBehaviour
    {
        [SerializeField]
        private Text _recordText;

        [SerializeField]
        private Text _timeText;

        public void Init(JsonData jsonData)
        {
            int type = (int)jsonData[0];
            string playerName = jsonData[1].ToString();
            ChestItem chest = SingletonObject<ItemPool>.Instance.GetChestItem((int)jsonData[2], 1);
            string chestName = QualityColor.TransToColor(chest.ItemName, chest.Quality);
            chest.Recycle();
            switch (type)
            {
                // Type 0 leaves out the player name; any type other than 0 or 1 uses the
                // lost-chest text.
                case 0:
                    _recordText.text = string.Format(GameConst.StringGetPkBox, chestName);
                    break;
                case 1:
                    _recordText.text = string.Format(GameConst.StringGrabPkBox, playerName, chestName);
                    break;
                default:
                    _recordText.text = string.Format(GameConst.StringLostPkBox, playerName, chestName);
                    break;
            }

            // ToJson gives the raw number text of the timestamp, which long.Parse turns into a
            // long for the conversion.
            var time = GameConst.UnixTimeStampToDateTime(long.Parse(jsonData[3].ToJson()));
            // Only the day of the year is compared with now: a match shows hours and minutes,
            // anything else shows month and day.
            _timeText.text = time.ToString((time.DayOfYear == DateTime.Now.DayOfYear) ? "HH:mm" : "MM-dd");
        }
    }
}
