// Stand-in for the support API that CSRSupport posts tickets to: an HttpListener on 127.0.0.1 that
// keeps each ticket's JSON body and answers 200.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Servers
{
    public class SupportServer
    {
        readonly HttpListener listener = new HttpListener();
        public readonly List<string> Tickets = new List<string>();
        public readonly string Url;

        public SupportServer(int port)
        {
            Url = "http://127.0.0.1:" + port + "/dev/csr_email";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (HttpListenerException) { return; }
                catch (System.ObjectDisposedException) { return; }
                int count;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    string body = reader.ReadToEnd();
                    lock (Tickets) { Tickets.Add(body); count = Tickets.Count; }
                }
                byte[] answer = Encoding.UTF8.GetBytes("ticket " + count + " received");
                context.Response.StatusCode = 200;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public void Stop()
        {
            listener.Close();
        }
    }
}
