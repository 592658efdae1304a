/*
 * Names the three background music tracks, boss, level and entry, by fixed integer values.
 */
namespace Assets.Scripts.Audio
{
    public enum BackGroundMusic
    {
        BossMusic = 0,
        LevelMusic = 1,
        EnterMusic = 2,
    }
}
