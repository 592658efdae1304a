namespace Assets.Scripts.General
{
    /// <summary>
    /// 客户端自己判定的网络/战斗错误码，交给 ErrorCode.ErrorTip 处理
    /// </summary>
    public enum NetWorkErrorCode
    {
        /// <summary>
        /// 客户端战斗校验不通过(与服务器预测不符)，按战斗异常处理
        /// </summary>
        PredictionError = 847,
    }
}
