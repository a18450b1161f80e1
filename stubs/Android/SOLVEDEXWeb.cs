// Stand-in for the game's native Android web plug-in com.rentalia.SOLVEDEXWeb: requests kept by id,
// each sent through System.Net.Http on a background task (a failed one ends with status 0 and no
// data). An address that is no absolute URI gives -1.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace com.rentalia
{
    public static class SOLVEDEXWeb
    {
        class Request
        {
            public HttpRequestMessage message;
            public Task task;
            public long status;
            public string data = "";
            public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        static readonly HttpClient client = new HttpClient();
        static readonly Dictionary<long, Request> requests = new Dictionary<long, Request>();
        static long lastId;

        public static long addRequest(string type, string address, byte[] body, string[] headerNames, string[] headerValues)
        {
            if (!Uri.TryCreate(address, UriKind.Absolute, out Uri uri))
                return -1;
            Request r = new Request { message = new HttpRequestMessage(new HttpMethod(type), uri) };
            if (body != null)
                r.message.Content = new ByteArrayContent(body);
            for (int i = 0; headerNames != null && i < headerNames.Length; i++)
                if (!r.message.Headers.TryAddWithoutValidation(headerNames[i], headerValues[i]) && r.message.Content != null)
                    r.message.Content.Headers.TryAddWithoutValidation(headerNames[i], headerValues[i]);
            lock (requests)
            {
                requests[++lastId] = r;
                return lastId;
            }
        }

        public static void startRequest(long id)
        {
            Request r = Find(id);
            r.task = Task.Run(async () =>
            {
                using (HttpResponseMessage response = await client.SendAsync(r.message))
                {
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers.Concat(response.Content.Headers))
                        r.headers[h.Key] = string.Join(", ", h.Value);
                    r.data = await response.Content.ReadAsStringAsync();
                    r.status = (long)response.StatusCode;
                }
            });
        }

        public static bool isRequestFinished(long id) { Task t = Find(id).task; return t != null && t.IsCompleted; }
        public static long getRequestStatusCode(long id) { return Find(id).status; }
        public static string getRequestData(long id) { return Find(id).data; }
        public static string getRequestHeader(long id, string name) { Find(id).headers.TryGetValue(name, out string v); return v; }

        public static void removeRequest(long id) { lock (requests) requests.Remove(id); }
        public static void removeAllRequests() { lock (requests) requests.Clear(); }

        public static void removeAllFinishedRequests()
        {
            lock (requests)
                foreach (long id in requests.Where(p => p.Value.task != null && p.Value.task.IsCompleted).Select(p => p.Key).ToList())
                    requests.Remove(id);
        }

        static Request Find(long id)
        {
            lock (requests)
                return requests[id];
        }
    }
}
