namespace Assets.Scripts.General
{
    /// <summary>
    /// 功能解锁的种类(SysOpenLvConfig.CtrlType); the numbers are the ids the code also reads directly (RedDotControl: SysOpenLvConfig.Get(4) skill, 3 wing, 1/2 star/stone, 13 guild, 21 recovery...)
    /// </summary>
    public enum UnlockCheckType
    {
        /// <summary>
        /// Values are compared with SysOpenLvConfig.CtrlType, so only the numbers matter, not the
        /// order listed here.
        /// </summary>
        Skill = 4,
        Wing = 3,
        IntensityStar = 1,
        IntensityStone = 2,
        Rift = 5,
        Arena = 7,
        RandomPK = 6,
        Guild = 13,
        Tower = 10,
        InfinityTower = 14,
        Trump = 11,
        Treasure = 15,
        Pet = 12,
        Title = 8,
        Rank = 16,
        Reborn = 17,
        /// <summary>
        /// ReBorn is an alias for 17, so both names compare equal and cast to the same config id.
        /// </summary>
        ReBorn = Reborn,
        RedEquipMake = 22,
        RedPacket = 18,
        Transport = 19,
        ServerArena = 9,
        KingPractice = 20,
        SecretShop = 23,
        ResourcesRecovery = 21,
        FirstPay = 25,
        Fund = 24,
        MainAchievement = 26,
        LittleBones = 27,
    }
}
