// Stand-in for UnityEngine.UI.Slider (Unity UI): a value kept within the slider's range, Unity's default 0..1 (no
// caller changes the range).
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float _value;

        public float value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
    }
}
