/*
 * Turns one King Battle log entry into text. The entry is a JSON array of [message type, player
 * data, Unix timestamp], and the template comes from RoyalContendMsgConfig for that type. The
 * timestamp's month, day, hour and minute always fill format slots 0 to 3, and player fields
 * follow for some types.
 */
using System;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.KingBattle
{
    public class KingBattleLogItem : MonoBehaviour
    {
        [SerializeField]
        private Text _logText;

        public void Init(JsonData data)
        {
            gameObject.SetActive(true);

            int type = (int)data[0];
            // The timestamp is parsed from its string form, so it works whether the JSON number is
            // stored as an int or as a long.
            DateTime timeDateTime = GameConst.UnixTimeStampToDateTime(long.Parse(data[2].ToString()));
            JsonData playerData = data[1];

            string desc = RoyalContendMsgConfig.Get(type).Value;
            string[] timeStrs = new[]
            {
                timeDateTime.Month.ToString(),
                timeDateTime.Day.ToString(),
                timeDateTime.Hour.ToString(),
                timeDateTime.Minute.ToString()
            };

            // The number of player fields depends on the type: types 2 and 3 use four, types 4,
            // 101 and 102 use two, and type 1 uses none. Any other type leaves the old text in
            // place.
            switch (type)
            {
                case 1:
                    // A string[] converts to object[], so the four time strings fill slots {0} to
                    // {3} directly.
                    _logText.text = string.Format(desc, timeStrs);
                    break;
                case 2:
                case 3:
                    _logText.text = string.Format(desc, timeStrs[0], timeStrs[1], timeStrs[2], timeStrs[3], playerData[0], playerData[1], playerData[2], playerData[3]);
                    break;
                case 4:
                case 101:
                case 102:
                    _logText.text = string.Format(desc, timeStrs[0], timeStrs[1], timeStrs[2], timeStrs[3], playerData[0], playerData[1]);
                    break;
                default:
                    break;
            }

            _logText.GetComponent<NonBreakingSpaceTextComponent>().OnTextChange();
        }
    }
}
