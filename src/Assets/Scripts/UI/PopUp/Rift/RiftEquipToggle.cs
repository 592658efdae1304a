/*
 * Declares an empty MonoBehaviour; attaching it adds no fields and no behaviour.
 */
namespace Assets.Scripts.UI.PopUp.Rift
{
    using UnityEngine;

    public class RiftEquipToggle : MonoBehaviour
    {
    }
}
