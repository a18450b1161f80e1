// Stand-in for Unity's UnityEngine.Networking web request API (pre-2017.2, with Send()): real HTTP
// through System.Net.Http; the AsyncOperation Send() gives completes when the call has ended.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        Dictionary<string, string> responseHeaders;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public void SetRequestHeader(string name, string value)
        {
            requestHeaders[name] = value;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return responseHeaders;
        }

        public AsyncOperation Send()
        {
            AsyncOperation operation = new AsyncOperation();
            Task.Run(Run).ContinueWith(t => operation.isDone = true);
            return operation;
        }

        /// <summary>Releases the request: its handlers and response headers are let go.</summary>
        public void Dispose()
        {
            // Unity aborts an unfinished request on Dispose; here the background HTTP call runs
            // on, and only the handlers and headers are dropped.
            downloadHandler = null;
            uploadHandler = null;
            responseHeaders = null;
        }

        async Task Run()
        {
            try
            {
                HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    message.Content = new ByteArrayContent(uploadHandler.data);
                    message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType ?? "application/octet-stream");
                }
                // A Content-Type given to SetRequestHeader is dropped and the upload handler's
                // type is sent, whereas in Unity the header overrides that type.
                foreach (KeyValuePair<string, string> h in requestHeaders)
                    if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null && h.Key.ToLowerInvariant() != "content-type")
                        message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (HttpResponseMessage response = await client.SendAsync(message))
                {
                    responseCode = (long)response.StatusCode;
                    responseHeaders = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key, h => string.Join(", ", h.Value));
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    if (downloadHandler != null)
                        downloadHandler.data = body;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler {}

    public class UploadHandler
    {
        public string contentType { get; set; }
        public byte[] data { get; protected set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}
