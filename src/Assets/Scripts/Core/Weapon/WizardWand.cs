/*
 * Exposes the transform that marks a wand's casting point.
 */
using UnityEngine;

namespace Assets.Scripts.Core.Weapon
{
    public class WizardWand : MonoBehaviour
    {
        public Transform CastingPointTransform;
    }
}
