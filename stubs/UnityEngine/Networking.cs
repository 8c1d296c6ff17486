// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): the request is made synchronously through HttpClient (5 s timeout).
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public sealed class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly string url;
        HttpResponseMessage response;

        UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        public AsyncOperation SendWebRequest()
        {
            try
            {
                response = client.Send(new HttpRequestMessage(HttpMethod.Get, url));
                if (!response.IsSuccessStatusCode)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                // Any exception from the send, a timeout or any other, sets isNetworkError with
                // one of two fixed texts here, while Unity reports its own message for each kind
                // of failure.
                isNetworkError = true;
                error = e is System.Threading.Tasks.TaskCanceledException ? "no answer in time" : "no server answered";
            }
            return new AsyncOperation();
        }

        public string GetResponseHeader(string name)
        {
            if (response == null) return null;
            if (response.Headers.TryGetValues(name, out var v) || response.Content.Headers.TryGetValues(name, out v)) return string.Join(", ", v);
            return null;
        }
    }
}
