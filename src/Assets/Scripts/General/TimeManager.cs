/*
 * Wraps Unity's global time scale in a singleton component: pausing sets it to zero, resuming sets
 * it back to one, and GetDeltaTime passes Unity's frame delta through.
 */
using UnityEngine;

namespace Assets.Scripts.General
{
    public class TimeManager : MonoBehaviourSingleton<TimeManager>
    {
        /// <summary>
        /// 时间暂停
        /// </summary>
        public void PauseTime()
        {
            // At scale zero, Time.deltaTime and scaled waits such as WaitForSeconds stall until
            // ResumeTime runs.
            Time.timeScale = 0f;
        }

        public void ResumeTime()
        {
            Time.timeScale = 1f;
        }

        /// <summary>
        /// 更新
        /// </summary>
        void Update()
        {
        }

        /// <summary>
        /// 时间变慢
        /// </summary>
        /// <param name="lasttime"></param>
        /// <param name="minscale"></param>
        private void SlowTime(float lasttime, float minscale)
        {

        }

        public float GetDeltaTime()
        {
            return Time.deltaTime;
        }
    }
}
