/*
 * Declares an empty component for the enhance scroll view.
 */
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Customs.EnhanceScrollView
{
    public class EnhanceScrollView : MonoBehaviour
    {
    }
}
