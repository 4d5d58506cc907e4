// Stand-in for the Unity engine: UnityWebRequest with a real HTTP GET, sent to Engine.WebRedirect (offline when unset).
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static partial class Engine
    {
        static string webRedirect;
        static bool webRedirectRead;

        // Requests on the network now; while there are any, a frame takes its real time (Step).
        internal static int webRequestsInFlight;

        // Base URL that every http/https request is sent to (path and query kept); null means offline.
        public static string WebRedirect
        {
            get
            {
                if (!webRedirectRead)
                {
                    webRedirect = Environment.GetEnvironmentVariable("UNITY_WEB_REDIRECT");
                    webRedirectRead = true;
                }
                return string.IsNullOrEmpty(webRedirect) ? null : webRedirect;
            }
            set
            {
                webRedirect = value;
                webRedirectRead = true;
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        UnityWebRequestAsyncOperation operation;
        CancellationTokenSource cancel;
        bool disposed;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => operation != null && operation.isDone;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its fields cannot be altered");
            operation = new UnityWebRequestAsyncOperation(this);
            string target = Target(url);
            if (target == null)
                Engine.RunOnMainThread(() => Finish(Result.ConnectionError, "Cannot connect to destination host", 0, null));
            else
            {
                cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
                Interlocked.Increment(ref Engine.webRequestsInFlight);
                Task.Run(() => Fetch(target, cancel.Token));
            }
            return operation;
        }

        // The address actually fetched: http/https go to Engine.WebRedirect; null when offline.
        static string Target(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)) return null;
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return url;
            string redirect = Engine.WebRedirect;
            return redirect == null ? null : redirect.TrimEnd('/') + uri.PathAndQuery;
        }

        async Task Fetch(string target, CancellationToken token)
        {
            Result r;
            string err = null;
            long code = 0;
            byte[] body = null;
            try
            {
                using var request = new HttpRequestMessage(new HttpMethod(method), target);
                using var response = await client.SendAsync(request, token);
                code = (long)response.StatusCode;
                body = await response.Content.ReadAsByteArrayAsync(token);
                if (response.IsSuccessStatusCode) r = Result.Success;
                else
                {
                    r = Result.ProtocolError;
                    err = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException)
            {
                r = Result.ConnectionError;
                err = timeout > 0 && !disposed ? "Request timeout" : "Request aborted";
            }
            catch (Exception)
            {
                r = Result.ConnectionError;
                err = "Cannot connect to destination host";
            }
            Engine.RunOnMainThread(() => Finish(r, err, code, body));
            Interlocked.Decrement(ref Engine.webRequestsInFlight);
        }

        void Finish(Result r, string err, long code, byte[] body)
        {
            responseCode = code;
            if (body != null && downloadHandler != null && !downloadHandler.Receive(body) && r == Result.Success)
            {
                r = Result.DataProcessingError;
                err = "Failed to decode the downloaded data";
            }
            result = r;
            error = err;
            operation.isDone = true;
        }

        public void Dispose()
        {
            disposed = true;
            cancel?.Cancel();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

        public UnityWebRequest webRequest { get; }
    }

    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; private set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
        public bool isDone => data != null;

        // Takes the downloaded bytes; false when they cannot be used.
        internal virtual bool Receive(byte[] bytes)
        {
            data = bytes;
            return true;
        }

        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture() { }
        /// <summary>
        /// The readable flag is ignored here. In Unity it decides whether the texture's pixels stay
        /// readable from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }

        public Texture2D texture { get; private set; }

        internal override bool Receive(byte[] bytes)
        {
            base.Receive(bytes);
            texture = Texture2D.FromImageBytes(bytes);
            return texture != null;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => GetTexture(uri, false);
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture(!nonReadable) };
    }
}
