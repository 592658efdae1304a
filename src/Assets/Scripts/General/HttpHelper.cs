/*
 * Sends GET or POST requests with WWW inside coroutines on a singleton object that survives scene
 * loads. Each request is tried up to MaxAttempts times. On success the response text goes to the
 * callback and the coroutine stops. Each failed attempt logs a warning and passes the error text
 * to the same callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.General
{
    /// <summary>
    /// 原始的HTTP请求：用引擎的WWW在协程里发送，回调在帧循环里执行。
    /// 失败时把错误信息回调给调用者并重发，最多 MaxAttempts 次。
    /// </summary>
    public class HttpHelper : MonoBehaviourSingleton<HttpHelper>
    {
        public const int MaxAttempts = 3;

        protected override void Awake()
        {
            base.Awake();
            // Keeps this object, and with it the running request coroutines, alive through scene
            // loads.
            DontDestroyOnLoad(gameObject);
        }

        public void GetRequest(string url, Action<string> callBack, Dictionary<string, string> headers)
        {
            StartCoroutine(SendRequest(url, null, callBack, headers));
        }

        public void PostRequest(string url, Action<string> callBack, byte[] postData, Dictionary<string, string> headers)
        {
            StartCoroutine(SendRequest(url, postData, callBack, headers));
        }

        private IEnumerator SendRequest(string url, byte[] postData, Action<string> callBack, Dictionary<string, string> headers)
        {
            // The headers are copied once, so all retries send the same set; null becomes an empty
            // set.
            var sendHeaders = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
            for (var attempt = 1; attempt <= MaxAttempts; attempt++)
            {
                var www = new WWW(url, postData, sendHeaders);
                yield return www;
                var error = www.error;
                var text = www.text;
                www.Dispose();
                if (string.IsNullOrEmpty(error))
                {
                    if (callBack != null)
                    {
                        callBack(text);
                    }
                    yield break;
                }
                Debug.LogWarning("HttpHelper " + url + " attempt " + attempt + " error: " + error);
                if (callBack != null)
                {
                    // Example with MaxAttempts 3: if attempts 1 and 2 fail, the callback gets two
                    // error strings and then the text from attempt 3.
                    callBack(error);
                }
            }
        }
    }
}
