// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI): while disabled, the UI under it takes no clicks (see PointerInput).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
