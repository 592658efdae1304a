/*
 * Schedules main-screen hint bubbles so that only one shows at a time. Bubbles join _readyBubbles
 * through AddBeReadyBubble. TryShowBubble picks the Active one with the lowest config Order and
 * shows it for Duration seconds; EndShowBubble then moves it into cooldown and waits Interval
 * seconds before trying again. A click or removal cuts this short, and hiding the main screen
 * suspends it. Timing uses Invoke with method names as strings, so renaming EndShowBubble or
 * TryShowBubble silently breaks the schedule.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.UI.Forms.Main
{
    /// <summary>
    /// 主界面提示气泡：一次显示一个待提示的气泡（按BubbleConfig的Order优先），
    /// 显示Duration秒后冷却Cooldown秒，间隔Interval秒再显示下一个
    /// </summary>
    public class BubbleTipControl : MonoBehaviourSingleton<BubbleTipControl>
    {
        private readonly List<BubbleCheck> _readyBubbles = new List<BubbleCheck>();

        private BubbleCheck _showingBubble;

        /// <summary>
        /// False until OnBubbleStatus(true), so nothing shows before the main screen reports itself
        /// visible.
        /// </summary>
        private bool _canShow;

        /// <summary>
        /// 加入待显示气泡
        /// </summary>
        public void AddBeReadyBubble(BubbleCheck bubble)
        {
            if (!_readyBubbles.Contains(bubble))
            {
                _readyBubbles.Add(bubble);
            }
            // Adding a duplicate still triggers a show attempt; only Active bubbles in the list
            // can be picked.
            TryShowBubble();
        }

        /// <summary>
        /// 移除待显示气泡
        /// </summary>
        public void RemoveBeReadyBubble(BubbleCheck bubble)
        {
            _readyBubbles.Remove(bubble);
            if (_showingBubble == bubble)
            {
                CancelInvoke("EndShowBubble");
                _showingBubble.Hide();
                _showingBubble = null;
                TryShowBubble();
            }
        }

        /// <summary>
        /// 主界面可见时显示气泡，不可见时隐藏
        /// </summary>
        public void OnBubbleStatus(bool canShow)
        {
            _canShow = canShow;
            if (canShow)
            {
                TryShowBubble();
            }
            else if (_showingBubble != null)
            {
                CancelInvoke("EndShowBubble");
                _showingBubble.Hide();
                // The bubble goes back to Active and stays in the list, so it is shown again once
                // the screen becomes visible.
                _showingBubble.bubbleStatus = BubbleStatus.Active;
                _showingBubble = null;
            }
        }

        /// <summary>
        /// 点击了气泡所在的按钮：该气泡进入冷却
        /// </summary>
        public void OnClickBubble(BubbleTipType type)
        {
            for (int i = 0; i < _readyBubbles.Count; i++)
            {
                if (_readyBubbles[i].bubbleType == type)
                {
                    var bubble = _readyBubbles[i];
                    if (_showingBubble == bubble)
                    {
                        CancelInvoke("EndShowBubble");
                        _showingBubble = null;
                    }
                    // A click cools the bubble down even if it is not showing, but only the first
                    // ready bubble of that type. The next bubble is tried at once, without the
                    // Interval wait.
                    StartCoolDown(bubble);
                    TryShowBubble();
                    return;
                }
            }
        }

        private void TryShowBubble()
        {
            // A pending interval call blocks earlier attempts, so the gap after a bubble is kept.
            if (!_canShow || _showingBubble != null || IsInvoking("TryShowBubble"))
            {
                return;
            }

            BubbleCheck next = null;
            for (int i = 0; i < _readyBubbles.Count; i++)
            {
                var bubble = _readyBubbles[i];
                // Strict < keeps the earlier list entry when Orders are equal, so Orders 3, 1, 1
                // pick the second bubble.
                if (bubble.bubbleStatus == BubbleStatus.Active &&
                    (next == null || BubbleConfig.Get((int)bubble.bubbleType).Order < BubbleConfig.Get((int)next.bubbleType).Order))
                {
                    next = bubble;
                }
            }
            if (next == null)
            {
                return;
            }

            var config = BubbleConfig.Get((int)next.bubbleType);
            _showingBubble = next;
            next.bubbleStatus = BubbleStatus.Show;
            next.Show(config.Desc);
            Invoke("EndShowBubble", config.Duration);
        }

        private void EndShowBubble()
        {
            if (_showingBubble == null)
            {
                return;
            }
            var bubble = _showingBubble;
            _showingBubble = null;
            StartCoolDown(bubble);
            // The Interval comes from the bubble just shown, not from the next one.
            Invoke("TryShowBubble", BubbleConfig.Get((int)bubble.bubbleType).Interval);
        }

        private void StartCoolDown(BubbleCheck bubble)
        {
            bubble.Hide();
            bubble.bubbleStatus = BubbleStatus.CoolDown;
            // The bubble leaves the list, so its cooldown ends with it at Lock and outside the
            // list.
            _readyBubbles.Remove(bubble);
            StartCoroutine(CoolDown(bubble, BubbleConfig.Get((int)bubble.bubbleType).Cooldown));
        }

        private IEnumerator CoolDown(BubbleCheck bubble, int seconds)
        {
            yield return new WaitForSeconds(seconds);
            // 冷却结束后等待红点再次刷新时重新加入
            bubble.bubbleStatus = BubbleStatus.Lock;
        }
    }
}
