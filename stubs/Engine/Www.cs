// Stand-in for Unity's WWW: an HTTP GET through HttpClient. The WWW_PROXY setting (e.g. http://127.0.0.1:5080) sends
// every request through that HTTP proxy, which is how runs and tests reach the server stand-in on this machine.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static HttpClient client;
        private readonly Task task;
        private byte[] data = new byte[0];
        private Texture2D loadedTexture;

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public Texture2D texture { get { return loadedTexture ?? (loadedTexture = Texture2D.FromBytes(url, data)); } }

        private static HttpClient Client
        {
            get
            {
                if (client != null) return client;
                var handler = new HttpClientHandler();
                string proxy = Environment.GetEnvironmentVariable("WWW_PROXY");
                if (!string.IsNullOrEmpty(proxy)) { handler.Proxy = new WebProxy(proxy); handler.UseProxy = true; }
                return client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
            }
        }

        public WWW(string url)
        {
            this.url = url;
            task = Fetch();
        }

        private async Task Fetch()
        {
            try
            {
                using (HttpResponseMessage response = await Client.GetAsync(url))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if ((int)response.StatusCode >= 400) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        // Forget the client, so that the next request reads WWW_PROXY again (for tests that start a server).
        public static void ResetClient() { client = null; }

        public void Dispose() { }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }
}
