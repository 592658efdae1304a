/*
 * Numbers each red dot kind with an explicit value, so adding one leaves the others unchanged.
 * Values 0 to 31 follow the server's numbering, so renumbering any of them breaks that match. None
 * at -1 and RoyalMail at 32 lie outside that range.
 */
namespace Assets.Scripts.UI.RedDotTip
{
    /// <summary>
    /// 红点类型，0~31与服务器红点协议（/user/badge）的编号一致
    /// </summary>
    public enum RedDotType
    {
        None = -1,
        TaskRed = 0,
        SignRed = 1,
        RiftRed = 2,
        MailRed = 3,
        GodArtifactRed = 4,
        GodSuitRed = 5,
        ArenaRed = 6,
        ComradeRed = 7,
        TitleRed = 8,
        WingRed = 9,
        SkillRed = 10,
        RoleRed = 11,
        StrengthRed = 12,
        InventoryRed = 13,
        ShopRed = 14,
        PkRed = 15,
        MapRed = 16,
        LimitBoss = 17,
        /// <summary>
        /// 公会变化（无检测项时默认请求）
        /// </summary>
        GuildChange = 18,
        SenvenDay = 19,
        Reborn = 20,
        Trump = 21,
        Friends = 22,
        /// <summary>
        /// 霸主变化（无检测项时默认请求）
        /// </summary>
        OverlordChange = 23,
        Guild = 24,
        Pet = 25,
        Acivity = 26,
        KingBattle = 27,
        SourceRecovery = 28,
        MakeEquip = 29,
        Fund = 30,
        MapBox = 31,
        /// <summary>
        /// 皇家信件（邮件红点值为2时）
        /// </summary>
        RoyalMail = 32
    }
}
