/*
 * Holds one activity entry parsed from a server JSON array. It keeps ids, type, finish time, a
 * preformatted start-to-end time label, a red-dot flag and the banner sprite id looked up in the
 * config table that matches the type. Both the constructor and the JSON Reset funnel into the
 * typed Reset, so an existing instance can be refilled in place.
 */
using Assets.Scripts.General;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.Activity
{
    public class ActivityData
    {
        public int ActivityId;
        public int ConfigId;
        public ActivityType Type;
        public long FinishTime;
        public string ActivityTimeString;
        public bool HasRedDot;

        public int SpriteId;

        public ActivityData(JsonData jsonData)
        {
            Reset(jsonData);
        }


        public void Reset(JsonData jsonData)
        {
            // Expects a positional array: [0] activity id, [1] config id, [2] type as int, [3]
            // start, [4] end and [5] finish as Unix stamps, and [6] red dot, where only 1 means
            // true. The stamps go through long.Parse on each element's JSON text, so each comes
            // out as a long whether LitJson held it as int or long.
            Reset((int) jsonData[0], (int) jsonData[1], (ActivityType) (int) jsonData[2], long.Parse(jsonData[3].ToJson()), long.Parse(jsonData[4].ToJson()), long.Parse(jsonData[5].ToJson()), (int) jsonData[6] == 1);
        }

        /// <summary>
        /// startTime and endTime feed only ActivityTimeString; finishTime is the only time kept as
        /// a number.
        /// </summary>
        public void Reset(int id, int tid, ActivityType type, long startTime, long endTime, long finishTime, bool hasRedDot)
        {
            ActivityId = id;
            ConfigId = tid;
            Type = type;
            FinishTime = finishTime;
            HasRedDot = hasRedDot;
            // Both ends use the same GameConst pattern and are joined by a double dash into one
            // "start——end" label, which ActivityBar shows.
            ActivityTimeString = GameConst.UnixTimeStampToDateTime(startTime).ToString(GameConst.FormatStringMMddhhmm) + "——" + GameConst.UnixTimeStampToDateTime(endTime).ToString(GameConst.FormatStringMMddhhmm);
            // A failed config lookup is logged with the type and config id instead of thrown, so
            // one bad entry doesn't abort parsing. SpriteId then keeps its previous value (0 on a
            // new instance), as it also does for a type with no case below.
            try
            {
                switch (type)
                {
                    case ActivityType.Lottery:
                        SpriteId = ActvRouletteConfig.Get(ConfigId).Banner;
                        break;
                    case ActivityType.Comsume:
                        SpriteId = ActvConsumeConfig.Get(ConfigId).Banner;
                        break;
                    case ActivityType.Sale:
                        SpriteId = ActvOnSaleConfig.Get(ConfigId).Banner;
                        break;
                    case ActivityType.FlopCard:
                        SpriteId = ActvDrawCardConfig.Get(ConfigId).Banner;
                        break;
                    case ActivityType.Recharge:
                        SpriteId = ActvPayTotalConfig.Get(ConfigId).Banner;
                        break;
                    case ActivityType.Login:
                        SpriteId = ActvLoginTotalConfig.Get(ConfigId).Banner;
                        break;
                    case ActivityType.DailyRecharge:
                        SpriteId = ActvDayDayPayConfig.Get(ConfigId).Banner;
                        break;
                    case ActivityType.ItemExchange:
                        SpriteId = ActvLimExchConfig.Get(ConfigId).Banner;
                        break;
                    case ActivityType.ItemCollect:
                        SpriteId = ActvLimStandConfig.Get(ConfigId).Banner;
                        break;
                    case ActivityType.Shop:
                        SpriteId = Actv10StoreConfig.Get(ConfigId).Banner;
                        break;
                    case ActivityType.ActvBoard:
                        SpriteId = Actv11BoardConfig.Get(ConfigId).Banner;
                        break;
                }
            }
            catch (System.Exception)
            {
                Debug.LogError("type:" + type + " id:" + ConfigId);
            }
        }
    }
}
