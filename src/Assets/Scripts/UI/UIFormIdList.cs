namespace Assets.Scripts.UI
{
    /// <summary>
    /// 按用途取的界面ID（强转为 UIFormId 使用）
    /// </summary>
    public static class UIFormIdList
    {
        /// <summary>
        /// 选择支付方式购买钻石的界面，参数(PayType, 商品ID)；Preloaded/GuardAliWx 渠道在 UIVip3RingGiftForm、MonthCardTime 中直接打开的也是它
        /// </summary>
        public const int FormDiamondId = (int)UIFormId.UIPayListForm;

        /// <summary>
        /// 充值信息获取失败时的提示界面；UIPayForm 在同一情形（GetPayInFo 失败）打开的是 UIRechargeForm
        /// </summary>
        public const int FormTipId = (int)UIFormId.UIRechargeForm;
    }
}
