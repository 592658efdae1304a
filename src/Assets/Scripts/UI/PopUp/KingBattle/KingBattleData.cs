/*
 * Turns the fixed-position info array into fields and keeps its timers running between requests.
 * The constructor reads indices 0 to 14. Names at 3 and 7 become empty strings when null, flags at
 * 12 and 13 are true only for 1, and 14 is kept as raw JSON. TimeCount moves the countdowns toward
 * zero and raises the occupy time.
 */
using LitJson;

namespace Assets.Scripts.UI.PopUp.KingBattle
{
    /// <summary>
    /// 王者争霸赛信息(/sabug/info)：
    /// [0]状态(KingBattleState), [1]距结束秒数, [2]占领者Id(0为无人占领), [3]占领者名字, [4]占领者等级, [5]占领者VIP,
    /// [6]占领者公会Id, [7]占领者公会名, [8]已占领秒数, [9]挑战冷却秒数, [10]今日已膜拜次数, [11]占领者被膜拜次数,
    /// [12]本公会福利已领取(1), [13]自己是否会长(1), [14]占领队伍成员的玩家数据(同 EnemyPlayerData 的 JSON，可为 null)
    /// </summary>
    public class KingBattleData
    {
        public KingBattleState State;
        public int EndTime;
        public long PlayerId;
        public string PlayerName;
        public int PlayerLv;
        public int PlayerVipLv;
        public int GuildId;
        public string GuildName;
        public int OccupyTime;
        public int FrezzTime;
        public int WorshipCount;
        public int BeWroshipCount;
        public bool HasRecieveRewards;
        public bool IsLeader;
        public JsonData PlayerData;

        public KingBattleData(JsonData jsonData)
        {
            State = (KingBattleState)(int)jsonData[0];
            EndTime = (int)jsonData[1];
            // Parsed from text, so the id is read whether LitJson holds it as int or long. An id
            // of 0 means nobody holds the seat.
            PlayerId = long.Parse(jsonData[2].ToString());
            PlayerName = jsonData[3] == null ? string.Empty : jsonData[3].ToString();
            PlayerLv = (int)jsonData[4];
            PlayerVipLv = (int)jsonData[5];
            GuildId = (int)jsonData[6];
            GuildName = jsonData[7] == null ? string.Empty : jsonData[7].ToString();
            OccupyTime = (int)jsonData[8];
            FrezzTime = (int)jsonData[9];
            WorshipCount = (int)jsonData[10];
            BeWroshipCount = (int)jsonData[11];
            HasRecieveRewards = (int)jsonData[12] == 1;
            IsLeader = (int)jsonData[13] == 1;
            PlayerData = jsonData[14];
        }

        /// <summary>
        /// 占领者就是自己
        /// </summary>
        public bool IsKing
        {
            // Also requires an occupier, so a zero id never counts as the player.
            get { return PlayerId > 0 && PlayerId == ServerData.gameUseID; }
        }

        /// <summary>
        /// 每秒调用：结束和冷却倒数，有人占领时占领时间累加
        /// </summary>
        public void TimeCount()
        {
            // Both countdowns stop at zero instead of going negative. Occupy time grows only while
            // someone holds the seat.
            if (EndTime > 0)
            {
                EndTime--;
            }
            if (FrezzTime > 0)
            {
                FrezzTime--;
            }
            if (PlayerId > 0)
            {
                OccupyTime++;
            }
        }
    }
}
