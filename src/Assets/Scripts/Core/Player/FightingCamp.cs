/*
 * Combat camps compared to tell enemies from allies. Besides the four fixed camps, ten contiguous
 * melee camps run from 100 to 109.
 */
namespace Assets.Scripts.Core.Player
{
    public enum FightingCamp
    {
        Justice = 1, //正义
        Evils = 2, //邪恶
        Neutral = 3, //中立
        Amicable = 4,
        Killing1 = 100, //混战1
        Killing2 = 101,
        Killing3 = 102,
        Killing4 = 103,
        Killing5 = 104,
        Killing6 = 105,
        Killing7 = 106,
        Killing8 = 107,
        Killing9 = 108,
        Killing10 = 109
    }
}
