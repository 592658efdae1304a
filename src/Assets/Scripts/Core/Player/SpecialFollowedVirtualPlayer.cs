/*
 * Runs a companion that trails a guide SpecialVirtualPlayer in the display fight loop. The guide
 * passes its own enemy, its transfer steps and its show/hide calls down to each follower. The
 * follower walks to a spot beside that shared enemy and swings at it, but it never counts hits and
 * never kills the enemy. Its transfer steps take effect on every frame the guide spends in a
 * transfer state, with no 1.5-second wait.
 */
using Assets.Scripts.Core.Enemy;
using UnityEngine;

namespace Assets.Scripts.Core.Player
{
    public class SpecialFollowedVirtualPlayer : SpecialVirtualPlayer
    {
        [HideInInspector]
        public SpecialVirtualPlayer GuidPlayer;
        protected override void TransIn()
        {
            _PlayerModel.CacheGameObject.SetActive(true);
            // A saved spot more than 100 units from the origin is dropped, and the follower
            // reappears at the origin instead.
            if (Vector3.Distance(_tempPos, Vector3.zero) > 100)
            {
                _tempPos = Vector3.zero;
            }
            CacheTransform.position = _tempPos;
        }

        protected override void TransOut()
        {
            _tempPos = CacheTransform.position;
            // Parks the follower 1000 units above the scene after saving its spot, so TransIn can
            // put it back.
            CacheTransform.position = Vector3.up * 1000;
            _PlayerModel.CacheGameObject.SetActive(false);
        }

        protected override void Attack()
        {
            _hurtParticleSystem.transform.position = _enemyModel.CacheTransform.position + Vector3.up;
            Invoke("PlayPlayerAttackAnim", 0.2f);
        }
        protected override void Move()
        {
            Invoke("PlayPlayerRunAnim", 0.1f);
        }


        protected override void AttackEnemy()
        {
            // Only the hit effect plays here; kill counting and enemy replacement are left to the
            // guide.
            _hurtParticleSystem.Play();
        }

        public void RefreshEnemy(BaseEnemy enemy, Animator enemyAni)
        {
            _enemyModel = enemy;
            _enemyAnimator = enemyAni;
            if (_currentState != VirtualPlayerState.TransOut && _currentState != VirtualPlayerState.TransIn)
            {
                // LookAt also switches to Move, so it is skipped during a transfer to avoid ending
                // it.
                LookAt();
            }
        }

        protected override void MoveUpdate()
        {
            if (null != _PlayerModel)
            {
                // Stops one unit to the enemy's left and attacks once within 1.5 units; unlike the
                // base MoveUpdate, the enemy is not pulled toward it.
                CacheTransform.position = Vector3.MoveTowards(CacheTransform.position, _enemyModel.CacheTransform.position + Vector3.left, 3f * Time.deltaTime);

                if (Vector3.Distance(_PlayerModel.CacheTransform.position, _enemyModel.CacheTransform.position) < 1.5f)
                {
                    SetState(VirtualPlayerState.Attack);
                }
            }

        }
    }
}
