// Stands in for the Unity engine's WWW: a real HTTP GET or POST that a coroutine can yield on.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        /// <summary>
        /// Requests give up after a fixed ten seconds here and report "Request timeout"; Unity's
        /// WWW has no such built-in timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<KeyValuePair<string, string>> request;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) message.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (h.Key == "Content-Length") continue;
                    if (h.Key == "Content-Type" && message.Content != null) message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    else message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            request = Send(message);
        }

        static async Task<KeyValuePair<string, string>> Send(HttpRequestMessage message)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(message))
                {
                    string body = await response.Content.ReadAsStringAsync();
                    string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                    return new KeyValuePair<string, string>(error, body);
                }
            }
            catch (Exception e)
            {
                return new KeyValuePair<string, string>(e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host", "");
            }
        }

        // The driver's frames run faster than a network: a request is waited for once a coroutine asks about it.
        internal bool isDone { get { request.Wait(); return true; } }
        /// <summary>
        /// Reading error or text waits for the response here; Unity's WWW properties never block.
        /// </summary>
        public string error { get { return isDone ? request.Result.Key : null; } }
        public string text { get { return isDone ? request.Result.Value : ""; } }
    }
}
