/*
 * Runs delayed and repeating callbacks from this singleton's Update. SetTimeOut stores an entry
 * with a new id and the time it is due. RemoveTimeOut and ClearTimeOut drop entries, and Update
 * fires whatever is due each frame. Times follow Time.time, which is scaled game time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.General
{
    /// <summary>
    /// 定时器：延时执行回调，可重复执行（次数小于0为无限重复）
    /// </summary>
    public class TimerUtil : MonoBehaviourSingleton<TimerUtil>
    {
        private class TimeOut
        {
            public int Id;
            public float Interval;
            public float NextTime;
            public int Repeat;
            public Action CallBack;
        }

        /// <summary>
        /// The counter is static, so ids keep rising for the whole run; the first id is 1.
        /// </summary>
        private static int _timerId;
        private readonly List<TimeOut> _timeOuts = new List<TimeOut>(8);

        /// <summary>
        /// 延时delay秒执行callBack，重复repeat次（小于0无限重复），返回定时器Id
        /// </summary>
        public static int SetTimeOut(float delay, Action callBack, int repeat = 1)
        {
            // A repeat of 1 fires once. A repeat of 0 also fires once, because Update removes the
            // entry once Repeat is 0. A negative repeat never reaches 0, so it repeats forever.
            var timeOut = new TimeOut
            {
                Id = ++_timerId,
                Interval = delay,
                NextTime = Time.time + delay,
                Repeat = repeat,
                CallBack = callBack
            };
            Instance._timeOuts.Add(timeOut);
            return timeOut.Id;
        }

        public static void RemoveTimeOut(int timerId)
        {
            var timeOuts = Instance._timeOuts;
            // Walks backward so that RemoveAt does not skip entries; every entry with this id is
            // removed.
            for (int i = timeOuts.Count - 1; i > -1; i--)
            {
                if (timeOuts[i].Id == timerId)
                {
                    timeOuts.RemoveAt(i);
                }
            }
        }

        public static void ClearTimeOut()
        {
            Instance._timeOuts.Clear();
        }

        private void Update()
        {
            if (_timeOuts.Count == 0)
            {
                return;
            }
            var now = Time.time;
            // Due entries are gathered first, so callbacks can add or remove timers without
            // breaking the loop.
            var dueTimeOuts = new List<TimeOut>();
            for (int i = 0; i < _timeOuts.Count; i++)
            {
                if (_timeOuts[i].NextTime <= now)
                {
                    dueTimeOuts.Add(_timeOuts[i]);
                }
            }
            for (int i = 0; i < dueTimeOuts.Count; i++)
            {
                var timeOut = dueTimeOuts[i];
                // Skips an entry that an earlier callback in this same frame removed.
                if (!_timeOuts.Contains(timeOut))
                {
                    continue;
                }
                if (timeOut.Repeat > 0)
                {
                    timeOut.Repeat--;
                }
                if (timeOut.Repeat == 0)
                {
                    _timeOuts.Remove(timeOut);
                }
                else
                {
                    // The next due time counts from now, so lateness carries over: with interval
                    // 1, due at 2.0 and run at 2.3, the next time is 3.3.
                    timeOut.NextTime = now + timeOut.Interval;
                }
                if (timeOut.CallBack != null)
                {
                    timeOut.CallBack();
                }
            }
        }
    }
}
