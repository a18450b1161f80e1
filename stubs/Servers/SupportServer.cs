// Stand-in for the support API that CSRSupport posts tickets to: an HttpListener on 127.0.0.1 that
// keeps each ticket's JSON body and answers 200.
using System.Collections.Generic;
using System.Net;

namespace Servers
{
    public class SupportServer : LocalServer
    {
        public readonly List<string> Tickets = new List<string>();
        public readonly string Url;

        public SupportServer(int port)
        {
            Url = "http://127.0.0.1:" + port + "/dev/csr_email";
            Listen(port);
        }

        protected override string Answer(HttpListenerRequest request, string body)
        {
            lock (Tickets)
            {
                Tickets.Add(body);
                return "ticket " + Tickets.Count + " received";
            }
        }
    }
}
