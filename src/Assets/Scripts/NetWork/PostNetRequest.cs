/*
 * Pooled POST request that follows the GET flow but carries a byte body. Reset stores the url,
 * callback, body and headers and returns itself. Send adds a ts tick stamp to a copy of the
 * headers and hands the body to HttpHelper. BackRequest turns the reply's err and ret fields into
 * a code and data for Answer.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Assets.Scripts.General;

namespace Assets.Scripts.NetWork
{
    public class PostNetRequest : BaseNetRequest
    {

        /// <summary>
        /// The body array is held by reference until the next Reset, and every resend uses the same
        /// array.
        /// </summary>
        private byte[] _postData;

        public PostNetRequest Reset(string url, Action<int, JsonData> callBack, byte[] postData,
            Dictionary<string, string> headers)
        {
            Url = url;
            CallBack = callBack;
            _postData = postData;
            Headers = headers;
            ResponseTimes = RequestTimes = 0;
            return this;
        }

        public override void Send()
        {
            _isSending = true;
            RequestTimes++;
            // Copying keeps the ts stamp out of the caller's dictionary; a null Headers makes this
            // constructor throw.
            var tmpdictionary = new Dictionary<string, string>(Headers);
            tmpdictionary.Add("ts", DateTime.Now.Ticks.ToString());
            HttpHelper.Instance.PostRequest(Url, BackRequest, _postData, tmpdictionary);
        }

        public override void BackRequest(string backData)
        {
            // Holds the integer result code, which stays 0 unless the reply has an err field.
            var str = 0;
            JsonData json = null;
            ResponseTimes++;
            if (string.IsNullOrEmpty(backData))
            {
                // An empty reply answers -1 at once and is not retried.
                Answer(-1, null);
                return;
            }
            try
            {
                var o = JsonMapper.ToObject(backData);
                if (o.Keys.Contains("err"))
                {
                    str = (int)o["err"];
                }
                if (o.Keys.Contains("ret"))
                {
                    json = o["ret"];
                }
            }
            catch (Exception e)
            {
                // The first two parse failures return without Answer, so IsSending stays true and
                // the queue keeps waiting; the third and later ones log and answer -1.
                if (ResponseTimes < 3)
                {
                    return;
                }
                Debug.LogError(" Exception Error InFo: " + backData + "  ex:" + e);
                str = -1;
                json = null;
                // Only failure texts containing Failed count toward the re-login threshold in
                // AddErrorTimes.
                if (backData.Contains("Failed"))
                {
                    HttpClient.Instance.AddErrorTimes();
                }
            }
            Answer(str, json);
        }

        public override void Recycle()
        {
            if (IsClean())
            {
                // The object goes back to the POST pool only when every send has had its reply.
                HttpClient.Instance.AddFreeNetRequest(this);
            }
        }
    }
}
