/*
 * Marks one main-screen button as a bubble source. BubbleTipControl reads and sets its type and
 * status and calls Show and Hide.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Forms.Main
{
    /// <summary>
    /// 主界面按钮上的提示气泡
    /// </summary>
    public class BubbleCheck : MonoBehaviour
    {
        public BubbleTipType bubbleType;

        public BubbleStatus bubbleStatus = BubbleStatus.Lock;

        [SerializeField]
        private GameObject _bubble;

        [SerializeField]
        private Text _bubbleText;

        public void Show(string desc)
        {
            // The text is written before the bubble is activated.
            _bubbleText.text = desc;
            _bubble.SetActive(true);
        }

        public void Hide()
        {
            _bubble.SetActive(false);
        }
    }
}
