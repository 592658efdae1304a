/*
 * Player behaviour states, from idle and searching through attack, casting, collecting, death,
 * stun and hold.
 */
namespace Assets.Scripts.Core.Player
{
    public enum PlayerState
    {
        Idle = 0,
        Searching = 1,
        Move = 2,
        WaitAttack = 3,
        Attack = 4,
        CastSkill = 5,
        Collectting = 6,
        Death = 7,
        Transforming = 8,
        Dizzy = 9,
        Hold = 10,
    }
}
