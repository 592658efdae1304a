/*
 * Stores completion flags per occupation. Reset rebuilds both maps from an array whose index i
 * belongs to occupation i + 1. Occupations missing from the last reply read as not complete.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Player;
using LitJson;

namespace Assets.Scripts.Core.Data
{
    /// <summary>
    /// 神器(天神训练)进度：每个职业的神兵、神装任务是否全部完成
    /// </summary>
    public class ArtifactData
    {
        private readonly Dictionary<Occupation, bool> _weaponComplete = new Dictionary<Occupation, bool>();
        private readonly Dictionary<Occupation, bool> _suitComplete = new Dictionary<Occupation, bool>();

        /// <summary>
        /// /god/process 的返回：按职业(1起)排列的 [神兵完成, 神装完成]
        /// </summary>
        public void Reset(JsonData data)
        {
            _weaponComplete.Clear();
            _suitComplete.Clear();
            for (var i = 0; i < data.Count; i++)
            {
                // Example: [[1,0],[0,0]] marks occupation 1's weapon as complete and its suit as
                // not. Occupation 2 has neither. Any value other than 1 counts as not complete.
                var occupation = (Occupation)(i + 1);
                _weaponComplete[occupation] = (int)data[i][0] == 1;
                _suitComplete[occupation] = (int)data[i][1] == 1;
            }
        }

        public bool IsWeaponProgressComplete(Occupation occupation)
        {
            bool complete;
            return _weaponComplete.TryGetValue(occupation, out complete) && complete;
        }

        public bool IsSuitProgressComplete(Occupation occupation)
        {
            bool complete;
            return _suitComplete.TryGetValue(occupation, out complete) && complete;
        }
    }
}
