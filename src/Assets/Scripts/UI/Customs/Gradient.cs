/*
 * Holds a top and a bottom colour for a vertical UI gradient. SetColor replaces both at once, and
 * the inspector values are the starting colours.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Customs
{
    /// <summary>
    /// UI 竖直渐变：顶色与底色(由渲染按顶点高度插值)
    /// </summary>
    public class Gradient : MonoBehaviour
    {
        [SerializeField]
        private Color _topColor = Color.white;
        [SerializeField]
        private Color _bottomColor = Color.white;

        public void SetColor(Color topColor, Color bottomColor)
        {
            _topColor = topColor;
            _bottomColor = bottomColor;
        }
    }
}
