namespace Assets.Scripts.Core.Net
{
    /// <summary>
    /// 服务器返回的 err 码
    /// </summary>
    public enum SocketErrorCode
    {
        Msg_Success = 0,
    }
}
