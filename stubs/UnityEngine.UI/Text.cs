// Stand-in for UnityEngine.UI.Text (Unity UI): the string, size and colour of a label, kept, not drawn; its preferred
// width is measured from the characters (rich-text tags left out): wide (CJK) characters one fontSize, others half.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private static readonly Regex RichTextTag = new Regex("</?(b|i|color|size|material|quad)(=[^>]*)?>");
        private string _text = string.Empty;

        public string text { get { return _text; } set { _text = value ?? string.Empty; } }
        public int fontSize { get; set; } = 14;

        public float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (var line in RichTextTag.Replace(_text, string.Empty).Split('\n'))
                {
                    float width = 0f;
                    foreach (var c in line) width += c >= '\u2E80' ? fontSize : fontSize * 0.5f;
                    widest = Mathf.Max(widest, width);
                }
                return widest;
            }
        }
    }
}
