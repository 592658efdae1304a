/*
 * Gives each tutorial section a fixed id from 1 to 11; changing a value would break its match with
 * ids already stored.
 */
namespace Assets.Scripts.Tutorial
{
    /// <summary>
    /// 新手引导段落（服务器记录的引导Id）
    /// </summary>
    public enum TutorialSection
    {
        StartGame = 1,
        ChallengeBoss1 = 2,
        ChangeEquipment = 3,
        ChallengeBoss2 = 4,
        MasterAppear = 5,
        MasterLeave = 6,
        DecomposEquipment = 7,
        Intensity = 8,
        ChallengeBoss3Again = 9,
        UpgradeSkill = 10,
        ActiveArtifactSuit = 11,
    }
}
