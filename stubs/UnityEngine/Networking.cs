// Stand-in for the Unity engine: UnityEngine.Networking. Real HTTP, under way while the frames go
// on. Where the environment variable UNITY_WEB_SERVER is set (e.g. http://127.0.0.1:8090), every
// http(s) request goes to that origin instead, keeping its path and query. A local file path is
// read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }
}

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] data;
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] data = new byte[0];
        public string text => Encoding.UTF8.GetString(data);
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        internal string source;

        /// <summary>
        /// No image is decoded: the texture only takes the file name of the address, unlike Unity,
        /// which builds it from the downloaded bytes.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest www) => new Texture2D(((DownloadHandlerTexture)www.downloadHandler).source);
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) =>
            new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture { source = Path.GetFileName(uri) } };
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone { get { return task.IsCompleted; } internal set { } }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        /// <summary>
        /// A 30-second limit applies to every request, unlike Unity, whose requests have no timeout
        /// by default.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly string url;
        readonly string method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        HttpContent content;

        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public static UnityWebRequest Post(string uri, WWWForm form) =>
            new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), content = new FormUrlEncodedContent(form.fields) };

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        static int pending;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Interlocked.Increment(ref pending);
            return new UnityWebRequestAsyncOperation { task = Task.Run(Send).ContinueWith(t => Interlocked.Decrement(ref pending)) };
        }

        /// <summary>Waits, at most that long, for the requests still under way: Mono can abort
        /// when the program ends in the middle of one.</summary>
        internal static void WaitForPending(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (Volatile.Read(ref pending) > 0 && DateTime.Now < end) Thread.Sleep(10);
        }

        /// <summary>Where UNITY_WEB_SERVER is set, an http(s) address goes to that origin.</summary>
        internal static string Target(string address)
        {
            string server = Environment.GetEnvironmentVariable("UNITY_WEB_SERVER");
            if (string.IsNullOrEmpty(server) || !Uri.TryCreate(address, UriKind.Absolute, out Uri uri) || !uri.Scheme.StartsWith("http")) return address;
            return server.TrimEnd('/') + uri.PathAndQuery;
        }

        async Task Send()
        {
            if (downloadHandler == null) downloadHandler = new DownloadHandlerBuffer();
            bool isHttp = url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
            if (!isHttp)
            {
                string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                if (File.Exists(path)) { downloadHandler.data = File.ReadAllBytes(path); result = Result.Success; }
                else { error = "Cannot connect to destination host"; result = Result.ConnectionError; }
                return;
            }
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(method), Target(url));
                if (uploadHandler != null) content = new ByteArrayContent(uploadHandler.data);
                if (content != null)
                {
                    if (headers.TryGetValue("Content-Type", out string type)) content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(type);
                    request.Content = content;
                }
                foreach (var h in headers)
                    if (h.Key != "Content-Type") request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    responseCode = (long)response.StatusCode;
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (response.IsSuccessStatusCode) result = Result.Success;
                    else { error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase; result = Result.ProtocolError; }
                }
            }
            catch (Exception e)
            {
                error = (e.InnerException ?? e).Message;
                result = Result.ConnectionError;
            }
        }

        public void Dispose() { }
    }
}
