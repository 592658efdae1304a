/*
 * Holds the player currently being viewed, in a public field that the Inspector hides.
 */
using Assets.Scripts.Core.Player;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.UserCheck
{
    /// <summary>
    /// 查看其他玩家时的角色选择条，记录当前查看的角色
    /// </summary>
    public class UserSelectBar : MonoBehaviour
    {
        [HideInInspector]
        public BasePlayer CurrentPlayer;
    }
}
