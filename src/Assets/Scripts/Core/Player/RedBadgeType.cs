/// <summary>
/// Values start at 1, so default(RedBadgeType) matches no badge.
/// </summary>
public enum RedBadgeType //红点类型
{
    Sign = 1, //签到
    Rift = 2, //试炼
    Mail = 3, //邮箱
    Task = 4, //任务
    God = 5, //斗神升级
    Arena = 6, //竞技场
    Boss = 7, //世界Boss
    Pk = 8, //决斗场
    Seven = 9, //7日活动
    Reborn = 10,//转生系统
}
