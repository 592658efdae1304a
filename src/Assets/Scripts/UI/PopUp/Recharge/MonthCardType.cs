namespace Assets.Scripts.UI.PopUp.Recharge
{
    /// <summary>
    /// 月卡种类(服务器的月卡编号)
    /// </summary>
    public enum MonthCardType
    {
        /// <summary>
        /// None means no month card; the other values are the server's card numbers.
        /// </summary>
        None = 0,
        GodCard = 1,       //黄金月卡
        PlatinumCard = 2,  //白金月卡
        SuperCard = 3,     //至尊月卡
    }
}
