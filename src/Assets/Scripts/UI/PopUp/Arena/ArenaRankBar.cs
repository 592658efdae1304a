/*
 * An empty Unity component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.Arena
{
    public class ArenaRankBar : MonoBehaviour
    {
    }
}
