// Part of the server stand-ins: an HttpListener on 127.0.0.1, at the port the host chooses, that
// hands each request and its body to the server and sends back the server's answer. A request the
// server cannot read gets a 500 answer; the listener goes on.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Servers
{
	public abstract class LocalServer
	{
		HttpListener listener;

		protected void Listen(int port)
		{
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		/// <summary>The answer's text to a request with this body.</summary>
		protected abstract string Answer(HttpListenerRequest request, string body);

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (HttpListenerException) { return; }
				catch (ObjectDisposedException) { return; }
				try
				{
					byte[] answer = Encoding.UTF8.GetBytes(Answer(context.Request, new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd()));
					context.Response.OutputStream.Write(answer, 0, answer.Length);
				}
				catch (Exception e)
				{
					Console.WriteLine("Error: server stand-in: " + e.Message);
					context.Response.StatusCode = 500;
				}
				try { context.Response.Close(); }
				catch (Exception) { }
			}
		}
	}
}
