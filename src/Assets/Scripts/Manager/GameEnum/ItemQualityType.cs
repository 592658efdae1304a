public enum ItemDropType
{
    /// <summary>
    /// None is 0; Map through WorldBoss take 1 to 5.
    /// </summary>
    None = 0,
    Map,        //野外
    Pvp,        //pvp
    Rift,       //试炼
    Arena,      //竞技场
    WorldBoss,  //世界boss
}
