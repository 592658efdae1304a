/*
 * Loops a boss preview animation. Starting 2 seconds after Awake and then every 8 seconds, it puts
 * the enemy animator into CastSkill. The OnSkillEnd event from the child PlayerAnimEvent sets it
 * back to Idle.
 */
using Assets.Scripts.Core.Enemy;
using Assets.Scripts.Core.Player;
using UnityEngine;

namespace Assets.Scripts.UI.PopUp.Boss
{
    public class BossPreviewAnimController : MonoBehaviour
    {
        private EnemyAnimationController _enemyAnimationController;

        private void Awake()
        {
            _enemyAnimationController = GetComponent<EnemyAnimationController>();
            _enemyAnimationController.InitAnimator();

            PlayerAnimEvent playerAnimEvent = GetComponentInChildren<PlayerAnimEvent>();
            // Removing before adding keeps this handler subscribed at most once.
            playerAnimEvent.OnSkillEnd -= OnSkillEnd;
            playerAnimEvent.OnSkillEnd += OnSkillEnd;

            InvokeRepeating("ChangeAnim", 2f, 8f);
        }

        private void OnSkillEnd(int obj)
        {
            _enemyAnimationController.SetState(DarkAnimationState.Idle, 0);
        }

        private void ChangeAnim()
        {
            _enemyAnimationController.SetState(DarkAnimationState.CastSkill, 1);
        }

        public void OnDestroy()
        {
            // Stops the repeating ChangeAnim and detaches the handler, so the model raises no
            // callbacks into this destroyed component.
            CancelInvoke();
            PlayerAnimEvent playerAnimEvent = GetComponentInChildren<PlayerAnimEvent>(true);   // the model is back in the pool, inactive
            playerAnimEvent.OnSkillEnd -= OnSkillEnd;
        }
    }
}
