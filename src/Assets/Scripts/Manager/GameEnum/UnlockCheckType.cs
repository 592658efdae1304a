namespace Assets.Scripts.General
{
    /// <summary>
    /// 功能解锁的种类(SysOpenLvConfig.CtrlType)
    /// </summary>
    public enum UnlockCheckType
    {
        Skill = 1,
        Wing = 2,
        IntensityStar = 3,
        IntensityStone = 4,
        Rift = 5,
        Arena = 6,
        RandomPK = 7,
        Guild = 8,
        Tower = 9,
        InfinityTower = 10,
        Trump = 11,
        Treasure = 12,
        Pet = 13,
        Title = 14,
        Rank = 15,
        Reborn = 16,
        ReBorn = Reborn,
        RedEquipMake = 17,
        RedPacket = 18,
        Transport = 19,
        ServerArena = 20,
        KingPractice = 21,
        SecretShop = 22,
        ResourcesRecovery = 23,
        FirstPay = 24,
        Fund = 25,
        MainAchievement = 26,
        LittleBones = 27,
    }
}
