/*
 * Declares an empty plain class, not a MonoBehaviour, with no members.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using UnityEngine;
using Assets.Scripts.Core.Enemy;
using Assets.Scripts.UI;

namespace Assets.Scripts.Cutscene
{
    public class CutsceneManager
    {
    }
}
