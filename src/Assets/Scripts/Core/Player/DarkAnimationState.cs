/*
 * Animation states for character models, covering combat, death, stun, hurt reactions and the
 * posing states used for display.
 */
namespace Assets.Scripts.Core.Player
{
    public enum DarkAnimationState
    {
        Idle = 0,
        Run = 1,
        WaitAttack = 2,
        Attack = 3,
        CastSkill = 4,
        Death = 5,
        Dizzy = 6,
        ChoosePose = 7,
        ShowPose = 8,
        ShowPose2 = 9,
        Hurt = 10,
        SpecialShowPose = 11,
        SpecialShowPose2 = 12
    }
}
