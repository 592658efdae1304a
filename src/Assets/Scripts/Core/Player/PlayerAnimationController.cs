/*
 * Drives a character's Animator from one state value, using bools, triggers and direct Play calls
 * on layer 0. SetState records the new state and picks one of these per state, reading parameter
 * and clip names from the string tables, so the tables must line up with the enum values. The
 * Animator must first be set through InitAnimator or SetAnimator; until then SetState does
 * nothing, while ResetSkill, ResetAnimState and Stop use the Animator without a check. Dizzy stops
 * the Animator, and a later non-Dizzy SetState or ResetAnimState restarts it.
 */
using UnityEngine;

namespace Assets.Scripts.Core.Player
{
    public class PlayerAnimationController : MonoBehaviour
    {
        private Animator _animator;
        private DarkAnimationState _currentState;
        /// <summary>
        /// Animator bool parameter: true while attacking or casting a skill, and false for Idle,
        /// Run and Death.
        /// </summary>
        public static readonly string _isAttackString = "IsAttack";

        /// <summary>
        /// Indexed by (int)DarkAnimationState, so its order must match the enum's values. Index 1
        /// ("Run") is the trigger cleared on each state change, and index 4 ("Skill") is the
        /// integer that ResetSkill sets.
        /// </summary>
        public static readonly string[] AnimStateStr = new string[]
        {
            "Idle", "Run", "WaitAttack", "Attack","Skill","Death","Dizzy","ChoosePose","ShowPose","ShowPose2","Hurt","SpecialShowPose","SpecialShowPose2"
        };

        /// <summary>
        /// Indexed by SetState's param for Attack, so param must be 0, 1 or 2.
        /// </summary>
        public static readonly string[] AttackString = new string[]
        {
            "Attack", "Attack2", "Attack3"
        };

        /// <summary>
        /// Indexed by a CastSkill param from 1 to 6; slot 0 is a placeholder, because a param of 0
        /// plays no clip.
        /// </summary>
        private readonly string[] _skillStateStr = new string[]
        {
            "null","SkillOne", "SkillTwo", "SkillThree","SkillFour","SkillFive","SkillSix"
        };

        public void InitAnimator()
        {
            // Looks at this object and its children, so the Animator may sit on a child model.
            _animator = GetComponentInChildren<Animator>();
        }

        public void SetAnimator(Animator animator)
        {
            _animator = animator;
        }

        public Animator CacheAnimator
        {
            get
            {
                return _animator;
            }
        }

        /// <summary>
        /// The call is ignored when there is no usable Animator, and when Run is requested while
        /// already in Run, so the run clip does not restart at frame 0 each call.
        /// </summary>
        public void SetState(DarkAnimationState state, int param = 0)
		{
			if (_animator == null || !_animator.isInitialized || (_currentState == DarkAnimationState.Run && state == DarkAnimationState.Run))
			{
				return;
			}

            // Leaving Dizzy turns the Animator back on, because the Dizzy case turned it off.
            if (_currentState == DarkAnimationState.Dizzy && state != DarkAnimationState.Dizzy)
            {
                _animator.enabled = true;
            }

            _currentState = state;
			// Clears any pending Run trigger so that it cannot fire after this newer state.
			_animator.ResetTrigger(AnimStateStr[1]);
			switch (_currentState)
			{
			case DarkAnimationState.Idle:
                _animator.SetBool(_isAttackString, false);
				_animator.SetTrigger(AnimStateStr[(int)_currentState]);
				break;
			case DarkAnimationState.Run:
                _animator.SetBool(_isAttackString, false);
                // Play with a normalized time of 0 starts the clip at once from its first frame
                // instead of waiting for a transition.
                _animator.Play(AnimStateStr[(int)_currentState], 0, 0.0f);
				break;
            case DarkAnimationState.Attack:
                _animator.SetBool(_isAttackString, true);
				_animator.Play(AttackString[param], 0, 0.0f);
                break;
            case DarkAnimationState.CastSkill:
				if (!_animator.GetBool(_isAttackString))
				{
					_animator.SetBool(_isAttackString, true);
				}
				// A param of 0 only sets the attack flag and plays no skill clip.
				if (param > 0)
				{
					_animator.Play(_skillStateStr[param], 0, 0.0f);
				}
				break;
            case DarkAnimationState.Death:
                _animator.SetBool(_isAttackString, false);
                _animator.Play(AnimStateStr[(int)_currentState], 0, 0.0f);
                break;
            case DarkAnimationState.WaitAttack:
                _animator.SetTrigger(AnimStateStr[(int)_currentState]);
                break;
            case DarkAnimationState.Dizzy:
                // Turning the Animator off holds the current pose for as long as the character is
                // dizzy.
                _animator.enabled = false;
                break;
            case DarkAnimationState.ChoosePose:
                _animator.SetTrigger(AnimStateStr[(int)_currentState]);
                break;
            case DarkAnimationState.ShowPose:
                _animator.SetTrigger(AnimStateStr[(int)_currentState]);
                break;
            case DarkAnimationState.Hurt:
                _animator.SetTrigger(AnimStateStr[(int)_currentState]);
                break;
			}
		}


		public void ResetSkill()
		{
			// Sets the "Skill" integer parameter to -1.
			_animator.SetInteger(AnimStateStr[4], -1);
		}

        public void ResetAnimState()
        {
            // Turns the Animator back on in case Dizzy had turned it off, then clears the skill
            // integer.
            _animator.enabled = true;
            ResetSkill();
        }

        public void Stop()
		{
			// Plays "Idle" at once but does not change _currentState.
			_animator.Play(AnimStateStr[0], 0, 0.0f);
		}
    }
}
