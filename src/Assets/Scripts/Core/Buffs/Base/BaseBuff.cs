/*
 * Base for timed buffs. Init or the duration constructor sets a countdown, each IsBuffEnd call
 * subtracts the elapsed time, and dropping below zero fires OnBuffEnd once. Subclasses apply their
 * effect in ActiveBuff, undo it on the same container in RecycleBuff, and return themselves to a
 * pool in Recycle.
 */
using System;

namespace Assets.Scripts.Core.Buffs.Base
{
    /// <summary>
    /// 状态基类
    /// </summary>
    public abstract class BaseBuff
    {
        private float _tickTime;
        public event Action OnBuffEnd;

        /// <summary>
        /// 状态加载函数
        /// </summary>
        /// <param name="duration">状态持续时间</param>
        public virtual void Init(float duration)
        {
            _tickTime = duration;
        }

        /// <summary>
        /// 状态适用函数
        /// </summary>
        public abstract void ActiveBuff(BuffContainer buffContainer);

        /// <summary>
        /// buff回收函数
        /// </summary>
        public abstract void RecycleBuff(BuffContainer buffContainer);

        /// <summary>
        /// 状态回收函数
        /// </summary>
        public abstract void Recycle();

        public BaseBuff()
        {
        }

        protected BaseBuff(float duration)
        {
            _tickTime = duration;
        }

        /// <summary>
        /// 状态是否持续时间递减返回Bool
        /// </summary>
        /// <param name="time">递减时间</param>
        /// <returns>是否已经结束</returns>
        public bool IsBuffEnd(float time)
        {
            // The buff ends only when the remainder is strictly negative. Example: duration 1.0
            // with steps of 0.5 gives 0.5, then 0.0, and ends on the third call.
            _tickTime -= time;
            if (_tickTime < 0)
            {
                EndBuff();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 结束Buff时间
        /// </summary>
        public void EndBuff()
        {
            // Handlers are cleared after firing, so a second EndBuff does nothing unless new
            // handlers subscribe.
            if (OnBuffEnd != null)
            {
                OnBuffEnd();
                OnBuffEnd = null;
            }
        }
    }
}
