namespace Assets.Scripts.Core.Manager
{
    /// <summary>
    /// 请求回调里的返回码(与服务器 err 同义)
    /// </summary>
    public static class ConnectReturnType
    {
        /// <summary>
        /// Request callbacks receive this code when the server reports no error.
        /// </summary>
        public const int Success = 0;
    }
}
