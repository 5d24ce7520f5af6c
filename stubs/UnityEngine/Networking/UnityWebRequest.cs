// Stand-in of the Unity engine: UnityEngine.Networking, real HTTP over HttpClient.
// No request leaves this machine: an absolute http(s) URL whose host is not localhost or
// 127.0.0.1 is sent to http://127.0.0.1:<port>/<original host>/<path and query> instead, where
// <port> is the setting GAME_WEB_PORT (default 9, where nothing listens). With nothing listening
// the request fails fast with a connection error, as an absent server does. A file:// URL is read
// from disk on the next frame (an absent file answers 404, as a server would). An HTTP call runs on a
// Task; its operation is done when the call ends, and coroutines poll isDone.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        internal byte[] received;

        public string text => received == null ? null : System.Text.Encoding.UTF8.GetString(received);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    // The bundle parsed from the bytes received (null when they are not one), parsed once.
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle bundle;

        public AssetBundle assetBundle => bundle ??= AssetBundle.FromBytes(received);
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAssetBundle() };
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc) => GetAssetBundle(uri);
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(5) });

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        volatile string failure;
        UnityWebRequestAsyncOperation operation;

        public UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public string error => failure;
        public float downloadProgress => done ? 1f : operation == null ? -1f : 0f;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            operation = new UnityWebRequestAsyncOperation();
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri file) && file.IsFile) Engine.Post(() => Read(file.LocalPath));
            else Task.Run(Send);
            return operation;
        }

        void Read(string path)
        {
            bool found = System.IO.File.Exists(path);
            if (downloadHandler != null) downloadHandler.received = found ? System.IO.File.ReadAllBytes(path) : new byte[0];
            if (!found) failure = "HTTP/1.1 404 Not Found";
            done = true;
            operation.SetDone();
        }

        async Task Send()
        {
            try
            {
                Uri target = LocalTarget(url);
                if (target == null) { failure = "Cannot resolve destination host"; return; }
                using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, target);
                using HttpResponseMessage response = await client.SendAsync(request, cancel.Token);
                byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                long responseCode = (long)response.StatusCode;
                if (downloadHandler != null) downloadHandler.received = body;
                if (responseCode >= 400) failure = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
            }
            catch (OperationCanceledException) { failure ??= cancel.IsCancellationRequested ? "Request aborted" : "Request timeout"; }
            catch (HttpRequestException) { failure = "Cannot connect to destination host"; }
            catch (Exception e) { failure = e.Message; }
            finally
            {
                done = true;
                operation.SetDone();
            }
        }

        internal static Uri LocalTarget(string address)
        {
            if (!Uri.TryCreate(address, UriKind.Absolute, out Uri uri)) return null;
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return null;
            if (uri.Host == "localhost" || uri.Host == "127.0.0.1") return uri;
            string port = Environment.GetEnvironmentVariable("GAME_WEB_PORT");
            if (!int.TryParse(port, out int p)) p = 9;
            return new Uri("http://127.0.0.1:" + p + "/" + uri.Host + uri.PathAndQuery);
        }

        public void Abort()
        {
            if (done) return;
            failure = "Request aborted";
            cancel.Cancel();
        }

        public void Dispose()
        {
            if (!done) cancel.Cancel();
        }
    }
}
