/*
 * Declares what a queued network request exposes: a sending flag, send, reply handling and
 * recycling.
 */
namespace Assets.Scripts.NetWork
{
    /// <summary>
    /// HttpClient 队列里的一个网络请求
    /// </summary>
    public interface INetRequest
    {
        bool IsSending { get; }

        void Send();

        void BackRequest(string backData);

        void Recycle();
    }
}
