// Stand-in for a Digital Watchdog (DW Spectrum) media server's REST API as GalleLin.ExTasks.DigitalWatchDogCCTV
// calls it: an HTTP server on loopback with one account, asking for HTTP Digest (MD5, qop=auth) as
// the server does, answering /api/getTime from its time zone and clock, and /ec2/getCamerasEx from
// the cameras it holds.
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace DigitalWatchDogServer
{
    public sealed class DwServer : IDisposable
    {
        public sealed record Camera(string Id, string Name, string Url, string Status = "Online");

        private const string Realm = "VMS";
        private readonly string login;
        private readonly string password;
        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> nonces = new HashSet<string>();

        public DwServer(string login, string password, TimeZoneInfo timeZone)
        {
            this.login = login;
            this.password = password;
            TimeZone = timeZone;
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Url = $"http://127.0.0.1:{port}";
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            _ = Task.Run(Serve);
        }

        public string Url { get; }

        public TimeZoneInfo TimeZone { get; }

        /// <summary>The cameras the server holds.</summary>
        public List<Camera> Cameras { get; } = new List<Camera>();

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                using var response = context.Response;
                if (!Authorized(context.Request))
                {
                    string nonce = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
                    lock (nonces)
                        nonces.Add(nonce);
                    response.StatusCode = 401;
                    response.AddHeader("WWW-Authenticate", $"Digest realm=\"{Realm}\", nonce=\"{nonce}\", algorithm=MD5, qop=\"auth\"");
                    continue;
                }
                object? reply = context.Request.Url!.AbsolutePath switch
                {
                    "/api/getTime" => new
                    {
                        error = "0",
                        errorString = "",
                        reply = new
                        {
                            timeZoneId = TimeZone.Id,
                            timeZoneOffset = ((long)TimeZone.GetUtcOffset(DateTime.UtcNow).TotalMilliseconds).ToString(),
                            utcTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(),
                        },
                    },
                    "/ec2/getCamerasEx" => Snapshot().Select(c => new { id = c.Id, name = c.Name, url = c.Url, status = c.Status }),
                    _ => null,
                };
                if (reply == null)
                {
                    response.StatusCode = 404;
                    continue;
                }
                byte[] body = JsonSerializer.SerializeToUtf8Bytes(reply);
                response.ContentType = "application/json";
                await response.OutputStream.WriteAsync(body);
            }
        }

        private Camera[] Snapshot()
        {
            lock (Cameras)
                return Cameras.ToArray();
        }

        /// <summary>
        /// RFC 2617 Digest: the response must be MD5(HA1:nonce:nc:cnonce:qop:HA2) of this account, on a
        /// nonce the server gave.
        /// </summary>
        private bool Authorized(HttpListenerRequest request)
        {
            string? header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Digest ", StringComparison.OrdinalIgnoreCase))
                return false;
            var p = Regex.Matches(header.Substring(7), "(\\w+)=(?:\"([^\"]*)\"|([^,\\s]*))")
                .ToDictionary(m => m.Groups[1].Value.ToLowerInvariant(), m => m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);
            string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
            string Get(string key) => p.TryGetValue(key, out var v) ? v : string.Empty;
            lock (nonces)
                if (!nonces.Contains(Get("nonce")))
                    return false;
            string ha1 = Md5($"{login}:{Realm}:{password}");
            string ha2 = Md5($"{request.HttpMethod}:{Get("uri")}");
            return Get("username") == login
                && Get("response") == Md5($"{ha1}:{Get("nonce")}:{Get("nc")}:{Get("cnonce")}:{Get("qop")}:{ha2}");
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
