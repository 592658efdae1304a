/*
 * Replaces a Text's content with GameConst.GetNoBreakStr's result when it contains
 * GameConst.StringSpace; callers invoke OnTextChange after setting the text.
 */
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Tools
{
    /// <summary>
    /// 把 Text 中的空格换成不换行空格，避免 Text 在空格处自动换行
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class NonBreakingSpaceTextComponent : MonoBehaviour
    {
        private Text _text;

        private void Awake()
        {
            _text = GetComponent<Text>();
        }

        /// <summary>
        /// 文本改变后调用
        /// </summary>
        public void OnTextChange()
        {
            // Awake does not run while the object is inactive, so the field can still be null
            // here.
            if (_text == null)
            {
                _text = GetComponent<Text>();
            }
            if (_text.text.Contains(GameConst.StringSpace))
            {
                _text.text = GameConst.GetNoBreakStr(_text.text);
            }
        }
    }
}
