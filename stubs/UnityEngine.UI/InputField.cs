// Stand-in for UnityEngine.UI.InputField (Unity UI): the text of an edit field; PointerInput.Type types into it. A change of
// the text (typed or set by code) invokes onValueChanged with it; the end of a typing invokes onEndEdit.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        private string _text = string.Empty;

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get { return _text; }
            set
            {
                value = value ?? string.Empty;
                if (_text == value) return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
