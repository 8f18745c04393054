// Stand-in for Unity's UnityWebRequest: handed on to HttpClient, completed before SendWebRequest returns.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    /// <summary>Unity's old download class, over UnityWebRequest.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Networking.UnityWebRequest request;
        public WWW(string url) { request = new Networking.UnityWebRequest(url, "GET", new Networking.DownloadHandlerTexture(), null); request.SendWebRequest(); }
        public override bool keepWaiting => false;
        public bool isDone => request.isDone;
        public string error => request.error;
        public string text => request.downloadHandler.text;
        public byte[] bytes => request.downloadHandler.data;
        public Texture2D texture => ((Networking.DownloadHandlerTexture)request.downloadHandler).texture;
        public void Dispose() => request.Dispose();
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes = new byte[0];
        public byte[] data => bytes;
        public string text => Encoding.UTF8.GetString(bytes);
        internal virtual void Received(byte[] b) => bytes = b;
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture { get; private set; }
        internal override void Received(byte[] b) { base.Received(b); texture = new Texture2D(1, 1); texture.LoadImage(b); }
    }
    public class UploadHandler : IDisposable { internal byte[] bytes; public byte[] data => bytes; public void Dispose() { } }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { bytes = data; } }
    public class UnityWebRequestAsyncOperation : AsyncOperation { public UnityWebRequest webRequest { get; internal set; } }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public string url { get; set; }
        public string method { get; set; } = "GET";
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler d, UploadHandler u) { this.url = url; this.method = method; downloadHandler = d; uploadHandler = u; }
        public static UnityWebRequest Get(string url) => new UnityWebRequest(url, "GET", new DownloadHandlerBuffer(), null);

        public void SetRequestHeader(string name, string value) => headers[name] = value;
        public string GetRequestHeader(string name) => headers.TryGetValue(name, out var v) ? v : null;

        /// <summary>
        /// The request runs to completion, blocking the caller, before the operation is returned
        /// already done, whereas Unity's SendWebRequest returns at once and isDone becomes true
        /// later.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    var path = url.Substring("file://".Length);
                    responseCode = System.IO.File.Exists(path) ? 200 : 404;
                    downloadHandler?.Received(responseCode == 200 ? System.IO.File.ReadAllBytes(path) : new byte[0]);
                    isDone = true;
                    return new UnityWebRequestAsyncOperation { webRequest = this };
                }
                var msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler?.bytes != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.bytes);
                    msg.Content.Headers.TryAddWithoutValidation("Content-Type", headers.TryGetValue("Content-Type", out var ct) ? ct : "application/octet-stream");
                }
                foreach (var h in headers)
                    if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) msg.Headers.TryAddWithoutValidation(h.Key, h.Value ?? "");
                // A timeout of zero or less becomes 30 seconds here, while in Unity a zero timeout
                // means the request never times out.
                using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30));
                var resp = client.Send(msg, cts.Token);
                responseCode = (long)resp.StatusCode;
                var body = resp.Content.ReadAsByteArrayAsync().Result;
                downloadHandler?.Received(body);
                if (isHttpError) error = $"HTTP/1.1 {responseCode} {resp.ReasonPhrase}";
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is OperationCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
            isDone = true;
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        public void Dispose() { }
    }
}
