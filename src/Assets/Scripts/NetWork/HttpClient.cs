/*
 * Runs every GET and POST through one queue, one request at a time, and pools finished request
 * objects for reuse. GetRequest and PostRequest take a pooled object, reset it, and start
 * WaitForSendRequest when the queue was empty. The sender sends the head request, waits while it
 * is in flight, and about every 30 frames checks elapsed time against NetWaitTime, NetOutTime and
 * MaxNetOutTime to show a wait form or give up. Requests are dropped outside the scene named Game,
 * loading a scene empties the queue, and Init must run before any request is added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.General;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.NetWork
{
    public class HttpClient : MonoBehaviourSingleton<HttpClient>
    {
        /// <summary>
        /// 网络等待时间阈值,超过此值显示等待界面，连接断开将会显示断开连接的对话框
        /// </summary>
        public static int NetWaitTime = 3;
        /// <summary>
        /// 连接超时判定阈值
        /// </summary>
        public static int NetOutTime = 6;
        /// <summary>
        /// 超时断开阈值
        /// </summary>
        public static int MaxNetOutTime = 30;

        /// <summary>
        /// Number of failure replies tolerated before AddErrorTimes forces a re-login prompt.
        /// </summary>
        public static int ErrorCodeTimes = 3;

        /// <summary>
        /// 只有在游戏场景中处理网络请求
        /// </summary>
        public static bool IsInGameScene = false;

        /// <summary>
        /// GetRequest and PostRequest start the sender only when this queue is empty, because the
        /// head stays queued until its reply and the interval have passed.
        /// </summary>
        private Queue<BaseNetRequest> _requestsQueue;
        private Queue<GetNetRequest> _freeGetRequestsQueue;
        private Queue<PostNetRequest> _freePostRequestsQueue;

        private float _startSendTime;
        private bool _isWaitFormShowing;
        /// <summary>
        /// A 0.1 s pause between finishing one request and sending the next; it runs on scaled
        /// time, so it stalls while the time scale is zero.
        /// </summary>
        private static readonly WaitForSeconds RequestInterval = new WaitForSeconds(0.1f);
        private int _errorTimes;
        public void Init()
        {
            _requestsQueue = new Queue<BaseNetRequest>(8);
            _freeGetRequestsQueue = new Queue<GetNetRequest>(8);
            _freePostRequestsQueue = new Queue<PostNetRequest>(2);
            _errorTimes = 0;
        }

        public void AddErrorTimes()
        {
            _errorTimes++;
            // With ErrorCodeTimes at 3, the fourth call resets the count, raises the re-login tip
            // and sets the server check flag.
            if (_errorTimes > ErrorCodeTimes)
            {
                _errorTimes = 0;
                ErrorCode.ErrorRefreshLogin(ErrorCode.TIP_NETSERVERERROR);
                PayControl.CONNECTSERVER_CHECK = true;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Surviving scene loads keeps the queue, the pools and the sceneLoaded subscription
            // alive across scenes.
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneChanged;
        }

        private void OnSceneChanged(Scene scene, LoadSceneMode mode)
        {
            // Only the scene named Game enables requests; any other scene makes GetRequest and
            // PostRequest ignore calls.
            IsInGameScene = scene.name.Equals("Game");
            ClearRequest();
        }

        #region 网络连接超时

        private void ShowConnectOutTime()
        {
            // Restamps the timer, closes the wait form, shows the network error tip and asks for a
            // re-login.
            _startSendTime = Time.timeSinceLevelLoad;
            UIWaitForm.Instance.CloseWaitForm();
            TipControl.Instance.Tip_One(ErrorCode.TIP_NETWORKERROR, true);
            ErrorCode.ErrorRefreshLogin(ErrorCode.TIP_NETWORKERROR);
        }

        #endregion

        #region 处理网络请求

        private IEnumerator WaitForSendRequest()
        {
            yield return null;
            while (_requestsQueue.Count > 0)
            {
                _isWaitFormShowing = false;
                // If the device is offline, this stops the running coroutines and hands over to
                // WaitForNetReachable, which starts sending again once the network returns.
                CheckNetReachable();
                _startSendTime = Time.timeSinceLevelLoad;
                // Peek, not Dequeue: the request stays at the head of the queue while it is in
                // flight.
                var request = _requestsQueue.Peek();
                request.Send();
                while (request.IsSending)
                {
                    yield return null;
                    // Time is checked only on every 30th frame, which at 60 fps is twice a second.
                    if (Time.frameCount % 30 == 0)
                    {
                        var curTime = Time.timeSinceLevelLoad;
                        var span = curTime - _startSendTime;
                        // With the defaults, 3 to 6 s shows the wait form. Past 6 s the sender
                        // gives up if the device is offline, and past 30 s it gives up regardless.
                        // Between 6 and 30 s while online, neither branch runs and the form stays
                        // up.
                        if (span > (float)NetOutTime)
                        {
                            if (Application.internetReachability == NetworkReachability.NotReachable || span > MaxNetOutTime)
                            {
                                ShowConnectOutTime();
                                // Giving up ends this coroutine and leaves the head request in the
                                // queue.
                                yield break;
                            }
                        }
                        else if (span > (float)NetWaitTime)
                        {
                            _isWaitFormShowing = true;
                            UIWaitForm.Instance.ShowWaitForm();
                        }
                    }
                }
                if (_isWaitFormShowing)
                {
                    _isWaitFormShowing = false;
                    UIWaitForm.Instance.CloseWaitForm();
                }
                // The pause comes before Dequeue, so requests added during it see a non-empty
                // queue and do not start a second sender.
                yield return RequestInterval;
                _requestsQueue.Dequeue();
                // Recycle pools the object only if its reply count matches its send count.
                request.Recycle();
            }
        }

        private void CheckNetReachable()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                StopAllCoroutines();
                StartCoroutine(WaitForNetReachable());
            }
        }

        /// <summary>
        /// 监测网络是否连接
        /// </summary>
        /// <returns></returns>
        private IEnumerator WaitForNetReachable()
        {
            yield return null;
            var startTime = Time.timeSinceLevelLoad;
            while (Application.internetReachability == NetworkReachability.NotReachable)
            {
                yield return null;
                if (Time.frameCount % 30 == 0)
                {
                    var span = Time.timeSinceLevelLoad - startTime;
                    if (span > (float)NetOutTime)
                    {
                        if (Application.internetReachability == NetworkReachability.NotReachable || span > MaxNetOutTime)
                        {
                            ShowConnectOutTime();
                            yield break;
                        }
                    }
                    else if (span > (float)NetWaitTime)
                    {
                        _isWaitFormShowing = true;
                        UIWaitForm.Instance.ShowWaitForm();
                    }
                }
            }
            // Once the network is reachable, the form closes and sending resumes with whatever is
            // still queued.
            UIWaitForm.Instance.CloseWaitForm();
            if (_requestsQueue.Count > 0)
            {
                StartCoroutine(WaitForSendRequest());
            }
        }

        #endregion

        #region Get请求

        public void AddFreeNetRequest(GetNetRequest request)
        {
            _freeGetRequestsQueue.Enqueue(request);
        }

        private GetNetRequest GetFreeNetRequest()
        {
            // An empty pool allocates a new request, so the pool holds only what Recycle has
            // returned.
            return _freeGetRequestsQueue.Count > 0 ? _freeGetRequestsQueue.Dequeue() : new GetNetRequest();
        }

        public void GetRequest(string url, Action<int, JsonData> callBack, Dictionary<string, string> headers)
        {
            if (!IsInGameScene)
            {
                return;
            }
            var request = GetFreeNetRequest().Reset(url, callBack, headers);
            // Starting the sender before Enqueue works because its first step yields a frame, so
            // it reads the queue only after this request is in it.
            if (_requestsQueue.Count == 0)
            {
                StartCoroutine(WaitForSendRequest());
            }
            _requestsQueue.Enqueue(request);
        }

        #endregion

        #region Post请求

        public void AddFreeNetRequest(PostNetRequest request)
        {
            _freePostRequestsQueue.Enqueue(request);
        }

        private PostNetRequest GetFreePostNetRequest()
        {
            return _freePostRequestsQueue.Count > 0 ? _freePostRequestsQueue.Dequeue() : new PostNetRequest();
        }

        public void PostRequest(string url, byte[] postdata, Action<int, JsonData> callback, Dictionary<string, string> headers)
        {
            if (!IsInGameScene)
            {
                return;
            }
            // POST requests come from their own pool, since the GET pool holds only GetNetRequest
            // objects.
            var request = GetFreePostNetRequest().Reset(url, callback, postdata, headers);
            if (_requestsQueue.Count == 0)
            {
                StartCoroutine(WaitForSendRequest());
            }
            _requestsQueue.Enqueue(request);
        }
        #endregion

        private void ClearRequest()
        {
            // Stopping the coroutines first keeps the sender from touching the queue while it is
            // drained. Reset zeroes both counters, so each drained request is pooled even if its
            // reply never came.
            StopAllCoroutines();
            while (_requestsQueue.Count > 0)
            {
                var request = _requestsQueue.Dequeue();
                request.Reset();
                request.Recycle();
            }
        }

        public void StopAllRequest()
        {
            // Stops sending and any reachability wait, but leaves the queue and pools as they are.
            StopAllCoroutines();
        }
    }
}
