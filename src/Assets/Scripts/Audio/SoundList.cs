/*
 * Names the sound effects that can be played, from button clicks to purchase, result and game
 * start cues.
 */
namespace Assets.Scripts.Audio
{
    public enum SoundList
    {
        Click = 0,
        OpenForm = 1,
        Failed = 2,
        Win = 3,
        BuyItem = 4,
        BuyMonthCard = 5,
        BuyDiamonds = 6,
        StartGame = 7,
    }
}
