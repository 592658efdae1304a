namespace Assets.Scripts.Core.Player
{
    /// <summary>
    /// 角色职业
    /// </summary>
    public enum Occupation
    {
        None = 0, //玩家无职业
        Warrior = 1, //战士
        Wizard = 2, //法师
        WitchHunter = 3,//猎人
        Crusader = 4, //圣斗士
        /// <summary>
        /// RoleCount equals the highest class plus one; keep it last.
        /// </summary>
        RoleCount=5 //角色数量
    }
}
