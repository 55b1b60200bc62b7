// Stands in for a Rave server (mass notification) as the RaveNotification ExTask (GalleLin.ExTasks.RaveNotification) reaches it:
// an HTTP listener on loopback taking the POSTed notification (the event's XML template, sent as
// text with Basic credentials) at any path under its address, answering 200 with an empty body, and
// keeping each request it got.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace RaveServer
{
    /// <summary>One request as the server received it.</summary>
    public sealed record RaveRequest(string Method, string Path, string? Authorization, string? ContentType, string Body);

    public sealed class RaveServerStub : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>Every request received, in order.</summary>
        public BlockingCollection<RaveRequest> Requests { get; } = new BlockingCollection<RaveRequest>();
        public int Port { get; }
        /// <summary>The server's address, e.g. http://127.0.0.1:5000/.</summary>
        public string Url => $"http://127.0.0.1:{Port}/";

        /// <summary>Listens on the given loopback port (0: a free one).</summary>
        public RaveServerStub(int port = 0)
        {
            Port = port != 0 ? port : FreePort();
            listener.Prefixes.Add(Url);
            listener.Start();
            _ = Task.Run(Loop);
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding))
                    body = await reader.ReadToEndAsync().ConfigureAwait(false);
                Requests.Add(new RaveRequest(context.Request.HttpMethod, context.Request.Url?.AbsolutePath ?? string.Empty,
                    context.Request.Headers["Authorization"], context.Request.ContentType, body));
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
