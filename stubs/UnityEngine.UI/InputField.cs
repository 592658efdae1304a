// Stand-in for UnityEngine.UI.InputField (Unity UI): the text of an edit field; PointerInput.Type types into it.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        private string _text = string.Empty;

        public string text { get { return _text; } set { _text = value ?? string.Empty; } }
    }
}
