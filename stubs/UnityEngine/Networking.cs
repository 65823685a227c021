// Stand-in for Unity's web requests (UnityWebRequest, WWW): a plain replacement with the members the
// scripts call. Requests are real (HTTP, or a file read for file://) and done when they are sent. It is
// not Unity.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequest
    {
        /// <summary>
        /// Every request gives up after ten seconds. UnityWebRequest has no timeout by default.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly string url;
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; private set; }

        internal UnityWebRequest(string url)
        {
            this.url = url;
            downloadHandler = new DownloadHandler();
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

        public AsyncOperation Send()
        {
            string failure;
            downloadHandler.data = Fetch(url, out failure);
            error = failure;
            return new AsyncOperation { isDone = true };
        }

        // error is set when the request fails or the status is not 2xx.
        internal static byte[] Fetch(string url, out string error)
        {
            error = null;
            try
            {
                if (url.StartsWith("file://")) return File.ReadAllBytes(url.Substring("file://".Length));
                using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
                {
                    if (!response.IsSuccessStatusCode)
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    return response.Content.ReadAsByteArrayAsync().Result;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                return new byte[0];
            }
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri); }
    }
}

namespace UnityEngine
{
    [Obsolete("Use UnityWebRequest")]
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] bytes;
        public string error { get; private set; }

        public WWW(string url)
        {
            string failure;
            bytes = UnityWebRequest.Fetch(url, out failure);
            error = failure;
        }

        /// <summary>
        /// The version is ignored and nothing is cached, so every call downloads again. Unity
        /// serves a cached bundle for a matching version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public override bool keepWaiting { get { return false; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public AssetBundle assetBundle { get { return error == null ? AssetBundle.FromBytes(bytes) : null; } }

        public void Dispose() { }
    }
}
