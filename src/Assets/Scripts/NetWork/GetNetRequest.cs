/*
 * Pooled GET request. Reset fills it and returns itself for chaining. Send copies the headers,
 * adds a ts tick stamp and calls HttpHelper. BackRequest turns the reply's err and ret fields into
 * a code and payload for Answer.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.General;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.NetWork
{
    public class GetNetRequest : BaseNetRequest
    {
        public GetNetRequest Reset(string url, Action<int, JsonData> callBack, Dictionary<string, string> headers)
        {
            Url = url;
            CallBack = callBack;
            Headers = headers;
            ResponseTimes = RequestTimes = 0;
            return this;
        }

        public override void Send()
        {
            _isSending = true;
            RequestTimes++;
            // Copying keeps the ts key out of the caller's dictionary, so a later send does not
            // hit a duplicate-key Add; a null Headers makes this constructor throw.
            var tmpdictionary = new Dictionary<string, string>(Headers);
            tmpdictionary.Add("ts", DateTime.Now.Ticks.ToString());
            HttpHelper.Instance.GetRequest(Url, BackRequest, tmpdictionary);
        }

        public override void BackRequest(string str)
        {
            JsonData jsonData = null;
            var code = 0;
            ResponseTimes++;
            // An empty reply answers -1 at once, with no retry.
            if (string.IsNullOrEmpty(str))
            {
                Answer(-1, null);
                return;
            }
            try
            {
                var o = JsonMapper.ToObject(str);
                if (o.Keys.Contains("err"))
                {
                    // Without an err field the code stays 0, which callers such as
                    // GetPayResultBack treat as success.
                    code = (int)o["err"];
                }
                if (o.Keys.Contains("ret"))
                {
                    jsonData = o["ret"];
                }
            }
            catch (Exception e)
            {
                // On a parse failure of the first or second reply, returning without Answer leaves
                // IsSending true. From the third reply on, the error is logged and -1 is answered.
                if (ResponseTimes < 3)
                {
                    return;
                }
                Debug.LogError("url:" + Url + " error:" + str + " Exception Error InFo: " + e);
                code = -1;
                jsonData = null;
                if (str.Contains("Failed"))
                {
                    HttpClient.Instance.AddErrorTimes();
                }
            }
            Answer(code, jsonData);
        }

        public override void Recycle()
        {
            // A request whose reply count differs from its send count is not returned to the pool.
            if (IsClean())
            {
                HttpClient.Instance.AddFreeNetRequest(this);
            }
        }
    }
}
