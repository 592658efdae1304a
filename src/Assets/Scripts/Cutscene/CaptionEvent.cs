/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class CaptionEvent : MonoBehaviour
    {
    }
}
