// Stand-in for Unity's web requests (UnityEngine.Networking, WWWForm). Not Unity: real HTTP through
// HttpClient, sent on a worker thread so `while (!isDone) {}` ends, and file:// reads. Setting:
// UNITY_WEB_BASE_URL sends every http(s) request to that base URL on this machine instead of the
// host the code names, keeping path and query.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }
}

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType = "application/octet-stream";
    }
    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
        /// <summary>Takes the received bytes; an error text when they can't be used.</summary>
        internal virtual string Receive(byte[] bytes) { data = bytes; return null; }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }
        internal override string Receive(byte[] bytes)
        {
            base.Receive(bytes);
            texture = Texture2D.Decode(bytes);
            return texture == null ? "Failed to decode the downloaded image" : null;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        UnityWebRequestAsyncOperation operation;

        public string url;
        public string method;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public bool isDone => operation != null && operation.isDone;
        /// <summary>
        /// Reports only 0 before the response and 1 after it, with no values in between, unlike
        /// Unity, which reports partial upload progress.
        /// </summary>
        public float uploadProgress => isDone ? 1f : 0f;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Put(string uri, byte[] bodyData) =>
            new UnityWebRequest(uri, "PUT") { uploadHandler = new UploadHandlerRaw(bodyData), downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, "POST")
        {
            uploadHandler = new UploadHandlerRaw(formData.data) { contentType = "application/x-www-form-urlencoded" },
            downloadHandler = new DownloadHandlerBuffer(),
        };

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            Task.Run(Perform).ContinueWith(_ => operation.Finish());
            return operation;
        }

        async Task Perform()
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    if (!File.Exists(uri.LocalPath)) { Fail("Cannot open file " + uri.LocalPath); return; }
                    Received(File.ReadAllBytes(uri.LocalPath));
                    return;
                }
                string webBase = Environment.GetEnvironmentVariable("UNITY_WEB_BASE_URL");
                if (!string.IsNullOrEmpty(webBase)) uri = new Uri(webBase.TrimEnd('/') + uri.PathAndQuery);
                var request = new HttpRequestMessage(new HttpMethod(method), uri);
                if (uploadHandler != null)
                {
                    request.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                    request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(headers.TryGetValue("Content-Type", out string type) ? type : uploadHandler.contentType);
                }
                foreach (var header in headers.Where(h => h.Key != "Content-Type")) request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                using HttpResponseMessage response = await client.SendAsync(request);
                responseCode = (long)response.StatusCode;
                byte[] body = await response.Content.ReadAsByteArrayAsync();
                if (responseCode >= 400)
                {
                    downloadHandler?.Receive(body);
                    isHttpError = true;
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    return;
                }
                Received(body);
            }
            catch (Exception e) { Fail(e.Message); }
        }

        void Received(byte[] body)
        {
            string problem = downloadHandler?.Receive(body);
            if (problem != null) Fail(problem);
        }

        void Fail(string message) { isNetworkError = true; error = message; }

        /// <summary>
        /// Does nothing, because the request holds no native resources here; Unity's Dispose
        /// releases them.
        /// </summary>
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }
}
