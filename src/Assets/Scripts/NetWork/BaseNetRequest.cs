/*
 * Shared state and lifecycle for one queued HTTP request. Subclasses fill the url, callback and
 * headers, count each send and each reply, and route every result through Answer, which clears the
 * sending flag that the queue polls.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.NetWork
{
    public abstract class BaseNetRequest : INetRequest
    {
        protected int RequestTimes;
        protected int ResponseTimes;
        protected string Url;
        protected Action<int, JsonData> CallBack;
        protected Dictionary<string, string> Headers;
        protected bool _isSending;

        public abstract void Send();
        public abstract void BackRequest(string backData);
        public abstract void Recycle();

        protected BaseNetRequest()
        {
        }

        /// <summary>
        /// HttpClient's sender polls this every frame and treats the request as in flight until
        /// Answer sets the flag back to false.
        /// </summary>
        public bool IsSending
        {
            get { return _isSending; }
        }

        /// <summary>
        /// Zeroes both counters, so IsClean is true afterwards and Recycle will pool the object;
        /// the sending flag is left as it is.
        /// </summary>
        public void Reset()
        {
            RequestTimes = ResponseTimes = 0;
            Url = null;
            CallBack = null;
            Headers = null;
        }

        public bool IsClean()
        {
            // Equal counts mean every Send has had its BackRequest; a request still waiting for a
            // reply does not count as clean.
            return RequestTimes == ResponseTimes;
        }

        // Hands the answer to the caller once and frees the request for the next one.
        protected void Answer(int code, JsonData jsonData)
        {
            if (CallBack != null)
            {
                CallBack.Invoke(code, jsonData);
                CallBack = null;
            }
            _isSending = false;
        }
    }
}
