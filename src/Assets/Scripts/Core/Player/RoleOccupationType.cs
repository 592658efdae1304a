namespace Assets.Scripts.Core.Player
{
    /// <summary>
    /// 玩家可选的角色职业（编号同 Occupation）。Max 在最后一个可选职业之后：
    /// GameConfig.UnlockedOccuptionCount 为 3，PkManager.SpecialPlayerClass 也按 3 个职业开容量
    /// </summary>
    public enum RoleOccupationType
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of 0 names no occupation.
        /// </summary>
        Warrior = 1,      //战士
        Wizard = 2,       //法师
        WitchHunter = 3,  //猎人
        Max = 4,
    }
}
