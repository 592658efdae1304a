// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): the scene's event system; the first enabled one is current.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable() { if (current == null) current = this; }
        private void OnDisable() { if (current == this) current = null; }
    }
}
