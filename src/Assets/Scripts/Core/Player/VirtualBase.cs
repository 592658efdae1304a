/*
 * Runs a small self-playing fight loop for a display character and its own enemy. Each frame,
 * Update advances a five-state machine. LookAt turns the pair to face each other and enters Move.
 * Both close in until near, and Attack then starts the looping animations. Each OnDamageFrame
 * event from the player's model counts a hit until the enemy dies and is placed again. Once more
 * than ten kills are reached, a kill may start TransOut, which hides the player for about 20
 * seconds before TransIn brings it back.
 */
using Assets.Scripts.Core.Enemy;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.Player
{
    public class VirtualBase : CacheMonoBehaviour
    {
        public ParticleSystem _hurtParticleSystem;
        public Text _nameText;
        protected PlayerModel _PlayerModel;
        protected PlayerAnimEvent playerAnimEvent;
        private MonsterConfig _monsterConfig;
        protected BaseEnemy _enemyModel;
        protected Animator _enemyAnimator;
        /// <summary>
        /// Position saved by TransOut and restored by TransIn; Init and TransIn also check its
        /// distance from the origin.
        /// </summary>
        protected Vector3 _tempPos;
        /// <summary>
        /// Hits landed on the current enemy, hits needed to kill it, and kills since the last Init.
        /// </summary>
        private int _attackTimes;
        private int _killNeedTimes;
        private int _killEnemyCount;
        protected VirtualPlayerState _currentState;
        /// <summary>
        /// Time.time stamps taken on entering TransOut and TransIn; the transfer steps measure
        /// their delays from them.
        /// </summary>
        private float _transOutTime;
        private float _transInTime;
        /// <summary>
        /// While true, Update does nothing and RePlaceEnemy returns early.
        /// </summary>
        private bool _isHide = false;
        protected enum VirtualPlayerState
        {
            Born,
            Move,
            Attack,
            TransOut,
            TransIn,
        }
        /// <summary>
        /// Entering a state runs its one-off action here; the per-frame work for the same state is
        /// in UpdateState.
        /// </summary>
        protected void SetState(VirtualPlayerState state)
        {
            _currentState = state;
            switch (state)
            {
                case VirtualPlayerState.Born:
                    break;
                case VirtualPlayerState.Move:
                    Move();
                    break;
                case VirtualPlayerState.Attack:
                    Attack();
                    break;
                case  VirtualPlayerState.TransOut:
                    _transOutTime = Time.time;
                    if (_PlayerModel)
                    {
                        ParticleManager.Instance.ShowParticle(ParticleType.TransferOut, _PlayerModel.CacheTransform.position);
                    }
                    break;
                case VirtualPlayerState.TransIn:
                    ParticleManager.Instance.ShowParticle(ParticleType.TransferIn, _tempPos);
                    _transInTime = Time.time;
                    break;
                default:
                    break;
            }
        }

        public void Update()
        {
            if (_isHide)
            {
                return;
            }
            UpdateState();
        }

        private void UpdateState()
        {
            switch (_currentState)
            {
                case VirtualPlayerState.Born:
                    break;
                case VirtualPlayerState.Move:
                    MoveUpdate();
                    break;
                case VirtualPlayerState.Attack:
                    break;
                case  VirtualPlayerState.TransOut:
                    TransOut();
                    break;
                case VirtualPlayerState.TransIn:
                    TransIn();
                    break;
                default:
                    break;
            }
        }

        protected virtual void TransOut()
        {
            // Runs every frame in TransOut. After 1.5 s the model is hidden once, guarded by
            // activeSelf, and the root is moved to x = 2000. After 20 s the state becomes TransIn.
            // Time.time keeps running while hidden, so a Show after 20 s goes straight to TransIn.
            if (Time.time - _transOutTime > 1.5f)
            {
                if (_PlayerModel.CacheGameObject.activeSelf)
                {
                    _tempPos = CacheTransform.position;
                    ExtraTransform.SetX(CacheTransform, 2000);
                    _PlayerModel.CacheGameObject.SetActive(false);
                }
            }
            if (Time.time - _transOutTime > 20f)
            {
                SetState(VirtualPlayerState.TransIn);
            }
        }

        protected virtual void TransIn()
        {
            // After 1.5 s the model is shown again at the saved spot. The state stays TransIn
            // until RePlaceEnemy, called 0.5 s later, reaches LookAt and enters Move.
            if (Time.time - _transInTime > 1.5f)
            {
                if (!_PlayerModel.CacheGameObject.activeSelf)
                {
                    _transInTime = Time.time;
                    _PlayerModel.CacheGameObject.SetActive(true);
                    if (Vector3.Distance(_tempPos, Vector3.zero) > 100)
                    {
                        _tempPos = GameConst.Vector3Zero;
                    }
                    CacheTransform.position = _tempPos;
                    // Cancels every pending Invoke on this component, such as queued animation
                    // calls, before scheduling the enemy re-placement.
                    CancelInvoke();
                    Invoke("RePlaceEnemy", 0.5f);
                }
            }
        }



        protected virtual void Attack()
        {
            _attackTimes = 0;
            _hurtParticleSystem.transform.position = _enemyModel.CacheTransform.position + GameConst.Vector3Up;
            // Integer range 5..9. A kill needs _attackTimes > _killNeedTimes, so the enemy dies on
            // hit 6 to 10; e.g. 7 gives a kill on the 8th damage frame.
            _killNeedTimes = Random.Range(5, 10);
            Invoke("PlayPlayerAttackAnim", 0.2f);
            Invoke("PlayEnemyAttackAnim", 0.2f);
        }


        protected virtual void Move()
        {
            Invoke("PlayEnemyRunAnim", 0.1f);
            Invoke("PlayPlayerRunAnim", 0.1f);
        }


        protected virtual void MoveUpdate()
        {
            if (null != _PlayerModel)
            {
                // The player closes at 3 units/s and the enemy at 1 unit/s, 4 units/s together, so
                // a pair 5 units apart reaches the 1-unit attack range in about one second.
                CacheTransform.position = Vector3.MoveTowards(CacheTransform.position, _enemyModel.CacheTransform.position, 3f * Time.deltaTime);
                _enemyModel.CacheTransform.position = Vector3.MoveTowards(_enemyModel.CacheTransform.position, CacheTransform.position, 1f * Time.deltaTime);

                if (Vector3.Distance(_PlayerModel.CacheTransform.position, _enemyModel.CacheTransform.position) < 1f)
                {
                    SetState(VirtualPlayerState.Attack);
                }
            }
        }

        public void Init(PlayerModel playerModel)
        {
            _killEnemyCount = 0;
            _isHide = false;
            _PlayerModel = playerModel;
            // A saved position more than 16 units from the origin is replaced with a random ground
            // point, x in -4..4 and z in -5..5.
            if (Vector3.Distance(_tempPos, Vector3.zero) > 16f)
            {
                _tempPos = new Vector3(Random.Range(-4, 5), 0.01f, Random.Range(-5, 6));
                CacheTransform.position = _tempPos;
            }
            _currentState = VirtualPlayerState.Born;
            // The model is parented at local zero under this object, so moving CacheTransform
            // moves the model and the distance checks see the same point.
            _PlayerModel.CacheTransform.SetParent(transform, false);
            _PlayerModel.CacheTransform.localPosition = Vector3.zero;
            _PlayerModel.CacheTransform.localEulerAngles = Vector3.zero;
            _PlayerModel.CacheGameObject.layer = 11;

            // If the enemy loaded before the model, it is placed now and the approach starts;
            // otherwise OnEnemyLoadBack calls LookAt later.
            if (null != _enemyModel)
            {
                RePlaceEnemy();
            }
        }

        protected virtual void AttackEnemy()
        {
            _hurtParticleSystem.Play();
            _attackTimes++;
            // Triggered by each player damage frame; the hit effect plays on every hit, and the
            // enemy dies only once the count passes its threshold.
            if (_attackTimes > _killNeedTimes)
            {
                _attackTimes = 0;
                _killEnemyCount++;
                if (_enemyModel)
                {
                    ParticleManager.Instance.ShowParticle(ParticleType.EnemyDeath, _enemyModel.CacheTransform.position);
                    // The killed enemy is moved to x = 2000 instead of destroyed; RePlaceEnemy
                    // brings back the same object.
                    ExtraTransform.SetX(_enemyModel.CacheTransform, 2000);
                }

                if (_PlayerModel)
                {
                    _PlayerModel.ModelAnimator.SetBool(PlayerAnimationController._isAttackString, false);
                    _PlayerModel.ModelAnimator.SetTrigger(PlayerAnimationController.AnimStateStr[(int)PlayerState.Idle]);
                }

                // With more than ten kills since Init, each further kill has a 10% chance to start
                // a transfer out; otherwise the enemy is placed again 0.1 s later.
                if (_killEnemyCount > 10 && Random.Range(0f, 1f) < 0.1f)
                {
                    SetState(VirtualPlayerState.TransOut);
                }
                else
                {
                    Invoke("RePlaceEnemy", 0.1f);
                }
            }
        }

        protected void RePlaceEnemy()
        {
            if (_isHide)
            {
                return;
            }
            // The new enemy spot uses the same integer grid as Init, just above the ground.
            _enemyModel.CacheTransform.position = new Vector3(Random.Range(-4, 5), 0.01f, Random.Range(-5, 6));
            _enemyModel.CacheTransform.localEulerAngles = GameConst.Vector3Zero;
            _enemyModel.CacheGameObject.SetActive(true);
            LookAt();
        }

        public void RefreshEnemy(MonsterConfig monsterConfig)
        {
            _monsterConfig = monsterConfig;
            // Loading goes through EnemyManager, and OnEnemyLoadBack builds the enemy once the
            // matching id comes back.
            MonoBehaviourSingleton<EnemyManager>.Instance.PreloadEnemy(_monsterConfig.Id, OnEnemyLoadBack);
        }

        private void OnEnemyLoadBack(int modelId)
        {
            // Only the last requested monster id is accepted; any earlier enemy object is
            // destroyed before the new one is made.
            if (modelId == _monsterConfig.Id)
            {
                if (_enemyModel)
                {
                    Destroy(_enemyModel.CacheGameObject);
                }
                int rndDegree = Random.Range(0, 360);
                // Places the enemy on a circle of radius 1 around this player at a random angle,
                // e.g. 90 degrees puts it 1 unit along +z, at height 0.1.
                _enemyModel = MonoBehaviourSingleton<EnemyManager>.Instance.GetEnemyModel(_monsterConfig.MonsterSrc, CacheTransform.position + new Vector3(1 * Mathf.Cos(rndDegree * Mathf.Deg2Rad), 0.1f, 1 * Mathf.Sin(rndDegree * Mathf.Deg2Rad)));
                _enemyModel.CacheGameObject.layer = 11;
                _enemyModel.CacheTransform.localEulerAngles = GameConst.Vector3Zero;
                _enemyModel.CacheTransform.localScale = GameConst.Vector3One * _monsterConfig.ModelScale;
                _enemyModel.CacheGameObject.SetActive(!_isHide);
                _enemyAnimator = _enemyModel.GetComponentInChildren<Animator>();
                _enemyModel.ClearAnimEvent();
                // The enemy's own behaviour and animation events are switched off, so only this
                // class moves and animates it.
                _enemyModel.enabled = false;
                // During a transfer the pair is not re-aimed, because LookAt would call
                // SetState(Move) and end the transfer.
                if (_currentState != VirtualPlayerState.TransOut && _currentState != VirtualPlayerState.TransIn)
                {
                    LookAt();
                }
            }
        }

        protected void PlayPlayerAttackAnim()
        {
            if (_PlayerModel != null)
            {
                PlayAttackAnim(_PlayerModel.ModelAnimator);
            }

        }

        protected void PlayPlayerRunAnim()
        {
            if (_PlayerModel != null)
            {
                PlayRunAnim(_PlayerModel.ModelAnimator);
            }
        }

        private void PlayEnemyAttackAnim()
        {
            if (_enemyAnimator != null)
            {
                PlayAttackAnim(_enemyAnimator);
            }

        }

        private void PlayEnemyRunAnim()
        {
            if (_enemyAnimator != null)
            {
                PlayRunAnim(_enemyAnimator);
            }
        }

        private void PlayAttackAnim(Animator animator)
        {
            // Animators on inactive or disabled objects are skipped; these calls arrive by delayed
            // Invoke and the object may be hidden by then.
            if (animator.isActiveAndEnabled)
            {
                animator.SetBool(PlayerAnimationController._isAttackString, true);
                // Restarts the first attack state on layer 0 from its beginning.
                animator.Play(PlayerAnimationController.AttackString[0], 0, 0f);
            }
        }

        private void PlayRunAnim(Animator animator)
        {
            if (animator.isActiveAndEnabled)
            {
                animator.SetBool(PlayerAnimationController._isAttackString, false);

                animator.SetTrigger(PlayerAnimationController.AnimStateStr[(int)DarkAnimationState.Run]);
            }
        }

        protected void LookAt()
        {
            // Both models are needed; with either missing, nothing changes, including the state.
            if (null == _enemyModel || null == _PlayerModel)
            {
                return;
            }
            _enemyModel.CacheTransform.LookAt(_PlayerModel.CacheTransform);
            _PlayerModel.CacheTransform.LookAt(_enemyModel.CacheTransform);
            // Facing each other is followed by Move, so the approach restarts every time the pair
            // is re-aimed.
            SetState(VirtualPlayerState.Move);
        }

        private void RefreshPosition(Vector3 pos)
        {
            transform.position = pos;
        }

        public void Clear()
        {
            if (_PlayerModel != null)
            {
                if (playerAnimEvent != null)
                {
                    // The damage-frame handler is detached before the model is returned through
                    // Recycle; state and kill count are reset only by the next Init.
                    playerAnimEvent.OnDamageFrame -= AttackEnemy;
                    playerAnimEvent = null;
                }
                _PlayerModel.Recycle(); _PlayerModel = null;
            }
            if (_enemyModel)
            {
                Destroy(_enemyModel.CacheGameObject);
                _enemyModel = null;
                _enemyAnimator = null;
            }
        }

        public void Hide()
        {
            _isHide = true;
            CacheGameObject.SetActive(false);
            if (_PlayerModel != null)
            {
                _PlayerModel.CacheGameObject.SetActive(false);
            }
            if (_enemyModel != null)
            {
                _enemyModel.CacheGameObject.SetActive(false);
            }
        }

        public void Show()
        {
            _isHide = false;
            CacheGameObject.SetActive(true);
            // Visibility and looping animation are restored to match the current state; during
            // TransOut and TransIn the transfer steps control the model, so nothing is changed
            // here.
            switch (_currentState)
            {
                case VirtualPlayerState.Born:
                    if (_PlayerModel != null)
                    {
                        _PlayerModel.CacheGameObject.SetActive(true);
                    }
                    break;
                case VirtualPlayerState.Move:
                    if (_PlayerModel != null)
                    {
                        _PlayerModel.CacheGameObject.SetActive(true);
                        Invoke("PlayPlayerRunAnim", 0.1f);
                    }
                    if (_enemyModel != null)
                    {
                        _enemyModel.CacheGameObject.SetActive(true);
                        Invoke("PlayEnemyRunAnim", 0.1f);
                    }
                    break;
                case VirtualPlayerState.Attack:
                    if (_PlayerModel != null)
                    {
                        _PlayerModel.CacheGameObject.SetActive(true);
                        Invoke("PlayPlayerAttackAnim", 0.1f);
                    }
                    if (_enemyModel != null)
                    {
                        _enemyModel.CacheGameObject.SetActive(true);
                        Invoke("PlayEnemyAttackAnim", 0.1f);
                    }
                    break;
                case VirtualPlayerState.TransOut:
                    break;
                case VirtualPlayerState.TransIn:
                    break;
                default:
                    break;
            }
        }
    }
}
