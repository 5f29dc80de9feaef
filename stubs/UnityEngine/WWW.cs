// Stand-in for the Unity engine's WWW: a real HTTP GET run in the background; a coroutine that
// yields it waits until it is done.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient client = new HttpClient();

        private volatile bool done;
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
                    headers = received;
                }
            }
            catch (Exception)
            {
                // A failed request is done with no headers.
            }
            done = true;
        }

        public override bool keepWaiting { get { return !done; } }

        /// <summary>The response headers, with the status line under "STATUS".</summary>
        public Dictionary<string, string> responseHeaders
        {
            get { return done ? headers : new Dictionary<string, string>(); }
        }
    }
}
