// Stand-in for UnityEngine's WWW (Unity engine): a real HTTP request (GET, or POST when there is a body) sent through
// HttpClient when made, or a file read for "file://" URLs; yield it in a coroutine to wait for the answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient();

        private volatile bool _isDone;
        private long _received, _length = -1;
        private byte[] _bytes = new byte[0];
        private string _error;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Task.Run(() => Fetch(url, postData, headers));
        }

        public bool isDone { get { return _isDone; } }

        public override bool keepWaiting { get { return !_isDone; } }

        public float progress
        {
            get { return _isDone ? 1f : _length > 0 ? (float)Interlocked.Read(ref _received) / _length : 0f; }
        }

        // Null on success; else what went wrong (for an HTTP error status, its status line, e.g. "404 Not Found").
        public string error { get { return _isDone ? _error : null; } }

        public byte[] bytes { get { return _isDone ? _bytes : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>
        /// An empty body in this stub, so a request that is still running goes on and its answer is
        /// still stored; Unity's Dispose aborts the request and frees what it holds.
        /// </summary>
        public void Dispose() { }

        private async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    _bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                    return;
                }
                var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var header in headers)
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                if (request.Content != null && request.Content.Headers.ContentType == null)
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                using (var response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                {
                    _length = response.Content.Headers.ContentLength ?? -1;
                    var body = new MemoryStream();
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        var buffer = new byte[16384];
                        int read;
                        while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            body.Write(buffer, 0, read);
                            Interlocked.Add(ref _received, read);
                        }
                    }
                    _bytes = body.ToArray();
                    if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e is HttpRequestException && e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                _isDone = true;
            }
        }
    }
}
