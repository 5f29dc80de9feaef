// Stand-in for the Unity engine's WWW: a real HTTP GET run in the background; a coroutine that
// yields it waits until it is done.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private volatile bool done;
        private string errorValue;
        private byte[] bytesValue = new byte[0];
        private Dictionary<string, string> headers = new Dictionary<string, string>();

        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            Task.Run(() => Get());
        }

        private async Task Get()
        {
            try
            {
                using (var response = await client.GetAsync(url))
                {
                    var received = new Dictionary<string, string>();
                    foreach (var header in response.Headers.Concat(response.Content.Headers))
                        received[header.Key] = string.Join(", ", header.Value);
                    received["STATUS"] = string.Format("HTTP/{0} {1} {2}",
                        response.Version, (int)response.StatusCode, response.ReasonPhrase);
                    bytesValue = await response.Content.ReadAsByteArrayAsync();
                    headers = received;
                    if (!response.IsSuccessStatusCode)
                        errorValue = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                errorValue = e.Message;
            }
            done = true;
        }

        public bool isDone { get { return done; } }
        public override bool keepWaiting { get { return !done; } }

        /// <summary>Null when the request succeeded.</summary>
        public string error { get { return done ? errorValue : null; } }
        public byte[] bytes { get { return done ? bytesValue : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        /// <summary>The response headers, with the status line under "STATUS".</summary>
        public Dictionary<string, string> responseHeaders
        {
            get { return done ? headers : new Dictionary<string, string>(); }
        }

        public void Dispose()
        { }
    }
}
