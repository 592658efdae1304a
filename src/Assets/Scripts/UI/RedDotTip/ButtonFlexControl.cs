/*
 * Shows or hides the main screen's collapsible buttons together and, while they are hidden, folds
 * their red dots into one total red dot. Red dot states are recorded per red dot type. Each
 * collapse change, state change or removal recomputes the total and passes it to TotalRedDot
 * subscribers. The total is true only while collapsed and at least one registered button's type is
 * recorded as active.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.General;
using Assets.Scripts.UI.Forms.Main;

namespace Assets.Scripts.UI.RedDotTip
{
    /// <summary>
    /// 主界面按钮的展开/收起控制，收起时把收起按钮上的红点汇总到总红点
    /// </summary>
    public class ButtonFlexControl : MonoBehaviourSingleton<ButtonFlexControl>
    {
        /// <summary>
        /// 总红点显示变化
        /// </summary>
        public event Action<bool> TotalRedDot;

        private readonly List<FlexButton> _flexButtons = new List<FlexButton>();

        /// <summary>
        /// One entry per type, so buttons sharing a type share a state; a type never recorded
        /// counts as inactive.
        /// </summary>
        private readonly Dictionary<RedDotType, bool> _redDotStates = new Dictionary<RedDotType, bool>();

        private bool _flexOut = true;

        /// <summary>
        /// 是否展开
        /// </summary>
        public bool FlexOut
        {
            get { return _flexOut; }
            set
            {
                _flexOut = value;
                for (int i = 0; i < _flexButtons.Count; i++)
                {
                    _flexButtons[i].gameObject.SetActive(value);
                }
                RefreshTotalRedDot();
            }
        }

        /// <summary>
        /// Registering neither hides the button nor refreshes the total; the next FlexOut set does
        /// both.
        /// </summary>
        internal void AddFlexButton(FlexButton button)
        {
            if (!_flexButtons.Contains(button))
            {
                _flexButtons.Add(button);
            }
        }

        internal void RemoveFlexButton(FlexButton button)
        {
            _flexButtons.Remove(button);
            RefreshTotalRedDot();
        }

        /// <summary>
        /// 功能对应的按钮当前是否可见（不受收起控制的按钮总是可见）
        /// </summary>
        public bool BtnIsFlexOut(UnlockCheckType unlockType)
        {
            for (int i = 0; i < _flexButtons.Count; i++)
            {
                if (_flexButtons[i].UnlockType == unlockType)
                {
                    return _flexOut;
                }
            }
            return true;
        }

        /// <summary>
        /// 是否有可收起的按钮带这个红点
        /// </summary>
        public bool ContainRedDotType(RedDotType redDotType)
        {
            for (int i = 0; i < _flexButtons.Count; i++)
            {
                if (_flexButtons[i].RedDotType == redDotType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 记录可收起按钮的红点状态
        /// </summary>
        public void SetRedDotTypeState(RedDotType redDotType, bool active)
        {
            // Stored even for a type no registered button has yet; it starts to count once such a
            // button registers and a recompute runs.
            _redDotStates[redDotType] = active;
            RefreshTotalRedDot();
        }

        private void RefreshTotalRedDot()
        {
            // Without subscribers nothing is computed, so a late subscriber hears the total only
            // on the next change.
            if (TotalRedDot == null)
            {
                return;
            }
            bool visible = false;
            if (!_flexOut)
            {
                for (int i = 0; i < _flexButtons.Count; i++)
                {
                    bool active;
                    if (_redDotStates.TryGetValue(_flexButtons[i].RedDotType, out active) && active)
                    {
                        visible = true;
                        break;
                    }
                }
            }
            TotalRedDot(visible);
        }
    }
}
