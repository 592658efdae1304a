/*
 * Tracks the current and previous tower level and the plain and diamond counts for challenges and
 * sweeps. Reset loads them from a positional JSON array, and Clear wipes them. IsDataReady is true
 * only between a Reset and the next Clear. ReviewLevel rolls CurrentLevel back to the level saved
 * when Reset ran with jump set.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Tips;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace Assets.Scripts.Core.Data
{
    public class TowerData
    {
        public ObscuredInt CurrentLevel;
        public ObscuredInt PreviousLevel;
        private ObscuredInt _challengeTimes;
        private int _diamondChallengeTimes;
        private ObscuredInt _sweepTimes;
        private int _diamondSweepTimes;
        public bool IsDataReady;

        public TowerData()
        {
            IsDataReady = false;
        }

        /// <summary>
        /// Sum of the plain and diamond challenge counts, and SweepTimes below adds its pair the
        /// same way.
        /// </summary>
        public int ChallengeTimes
        {
            get
            {
                return _challengeTimes + _diamondChallengeTimes;
            }
        }

        public int SweepTimes
        {
            get
            {
                return _sweepTimes + _diamondSweepTimes;
            }
        }

        /// <summary>
        /// With jump set, PreviousLevel keeps the level held before this call so ReviewLevel can
        /// return to it; otherwise both levels become data[0]. A null data[1] or data[2] sets that
        /// pair of counts to zero.
        /// </summary>
        public void Reset(JsonData data, bool jump = false)
        {
            if (jump) { PreviousLevel = CurrentLevel; }
            CurrentLevel = (int)data[0];
            if (!jump) { PreviousLevel = CurrentLevel; }
            if (data[1] == null)
            {
                _challengeTimes = 0;
                _sweepTimes = 0;
            }
            else
            {
                _challengeTimes = (int)data[1][0];
                _sweepTimes = (int)data[1][1];
            }
            if (data[2] == null)
            {
                _diamondChallengeTimes = 0;
                _diamondSweepTimes = 0;
            }
            else
            {
                _diamondChallengeTimes = (int)data[2][0];
                _diamondSweepTimes = (int)data[2][1];
            }
            IsDataReady = true;
        }

        public void ReviewLevel()
        {
            CurrentLevel = PreviousLevel;
        }

        public bool TowerCombatPowerCheck(int levelId = 0)
        {
            // Zero or a negative id means the current level.
            if (levelId <= 0) { levelId = CurrentLevel; }
            //检查战力是否 更够
            long suggestPower = EndlessTowerConfig.Get(levelId).SuggestPower;
            // Fails when the suggested power is at least ten times the player's. A suggestion of
            // 5000 fails at power 500 and passes at 501.
            if (suggestPower >= 10L * (long)MonoBehaviourSingleton<PlayerController>.Instance.CombatPower)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringCombatPowerLess, true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Leaves PreviousLevel untouched, so calling ReviewLevel after Clear restores the older
        /// level.
        /// </summary>
        public void Clear()
        {
            IsDataReady = false;
            _challengeTimes = 0;
            _sweepTimes = 0;
            CurrentLevel = 0;
            _diamondChallengeTimes = 0;
            _diamondSweepTimes = 0;
        }
    }
}
