using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Math;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using UnityEngine;
using Assets.Scripts.Core.Enemy;
using Assets.Scripts.Core.Guide;
using Assets.Scripts.Main.UI;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Animator;
using Constant = Assets.Scripts.General.Constant;

namespace Assets.Scripts.Cutscene
{
    public class CutsceneManager
    {
    }
}
