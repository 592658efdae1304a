/*
 * Enemy-named animation controller that adds nothing to PlayerAnimationController.
 */
using Assets.Scripts.Core.Player;

namespace Assets.Scripts.Core.Enemy
{
    public class EnemyAnimationController : PlayerAnimationController
    {
    }
}
