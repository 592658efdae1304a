/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using Assets.Scripts.Core.Items;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Transport
{
    public class TransportCarItem : MonoBehaviour
    {
    }
}
