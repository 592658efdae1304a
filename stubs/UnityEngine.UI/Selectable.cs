// Stand-in for UnityEngine.UI.Selectable and ColorBlock (Unity UI): whether a control takes input, the graphic it
// tints and its tint colours.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color pressedColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = Color.white,
            pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f)
        };

        protected bool IsActiveAndInteractable() { return isActiveAndEnabled && interactable; }
    }
}
