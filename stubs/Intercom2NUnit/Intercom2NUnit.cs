// Stands in for a 2N intercom unit and the 2N PBX server, as GalleLin.ExTasks.Intercom2N (_2NHelper, IntercomAction,
// SendDataToPBX) calls them: HTTPS on loopback with this project's localhost certificate, sent with its CA
// (the CA GalleLin.ExTasks.Intercom2N finds in the chain), client certificates taken and checked against the same root.
// Unit (HTTP API, Basic authentication but for system/info): GET /api/system/info, /api/camera/caps,
// /api/config (the configuration XML, each directory user with a Uuid), PUT /api/config (form part blob-cfg),
// GET /api/log/subscribe, /api/log/pull (waits up to timeout s for events), /api/log/unsubscribe.
// PBX: POST /synchronize (client certificate required), answers the number of extensions.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Xml;
using _2NPBX.Common;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Https;
using Microsoft.Extensions.DependencyInjection;

namespace Intercom2NUnit
{
    public sealed class Intercom2NUnit : IAsyncDisposable
    {
        private readonly string login, password;
        private readonly List<(string Name, Dictionary<string, string> Params, long UtcTime)> log = new();
        private readonly Dictionary<int, int> subscriptions = new();
        private readonly CancellationTokenSource stop = new();
        private SemaphoreSlim logChanged = new(0);
        private string configuration;
        private WebApplication app;

        /// <summary>The root this unit's certificate chains to: a client trusts it as the unit's owner does.</summary>
        public static X509Certificate2 Root { get; } = X509Certificate2.CreateFromPem(Resource("cert.root.pem"));

        public int Port { get; private set; }
        /// <summary>Every configuration XML put to the unit, as sent.</summary>
        public BlockingCollection<string> Configurations { get; } = new();
        /// <summary>Every PBX synchronize request, with the subject of the client certificate it came with.</summary>
        public BlockingCollection<(SynchronizeRequest Request, string ClientCertificate)> PbxSynchronizations { get; } = new();

        /// <summary>The unit's directory starts with the given users (Uuid and name).</summary>
        public Intercom2NUnit(string login, string password, IDictionary<Guid, string> users)
        {
            this.login = login;
            this.password = password;
            configuration = "<DeviceDatabase><Directory>" + string.Concat(users.Select(u => $"<User><Name>{WebUtility.HtmlEncode(u.Value)}</Name><Uuid>{u.Key}</Uuid></User>")) + "</Directory></DeviceDatabase>";
        }

        /// <summary>Adds an event to the unit's log (utcTime now).</summary>
        public void AddLogEvent(string name, Dictionary<string, string> parameters)
        {
            lock (log)
                log.Add((name, parameters, DateTimeOffset.UtcNow.ToUnixTimeSeconds()));
            logChanged.Release();
        }

        public async Task StartAsync()
        {
            var ca = X509Certificate2.CreateFromPem(Resource("cert.ca.pem"));
            using var pem = X509Certificate2.CreateFromPem(Resource("cert.server.crt"), Resource("cert.server.key"));
            var certificate = X509CertificateLoader.LoadPkcs12(pem.Export(X509ContentType.Pkcs12), null);

            var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.Services.AddRoutingCore();
            builder.WebHost.UseKestrelCore().ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(new HttpsConnectionAdapterOptions
            {
                ServerCertificate = certificate,
                ServerCertificateChain = new X509Certificate2Collection(ca),
                ClientCertificateMode = ClientCertificateMode.AllowCertificate,
                ClientCertificateValidation = (client, _, _) =>
                {
                    using var chain = new X509Chain();
                    chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
                    chain.ChainPolicy.CustomTrustStore.Add(Root);
                    chain.ChainPolicy.ExtraStore.Add(ca);
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                    return chain.Build(client);
                },
            })));
            app = builder.Build();

            // The unit's identity and firmware are fixed values here, where a 2N unit reports its
            // own model, serial number and versions.
            app.MapGet("/api/system/info", () => Results.Json(new { success = true, result = new { variant = "2N IP Verso", serialNumber = "54-0000-0001", hwVersion = "535v1", swVersion = "2.40.0", buildType = "beta", deviceName = "2N stand-in" } }));
            // The camera capabilities are fixed to one 640x480 JPEG resolution and the internal
            // source, whatever camera a real unit has.
            app.MapGet("/api/camera/caps", (HttpContext c) => Authorized(c) ?? Results.Json(new { success = true, result = new { jpegResolution = new[] { new { width = 640, height = 480 } }, sources = new[] { new { source = "internal" } } } }));
            app.MapGet("/api/config", (HttpContext c) =>
            {
                lock (log)
                    return Authorized(c) ?? Results.Text(configuration, "application/xml");
            });
            app.MapPut("/api/config", async (HttpContext c) =>
            {
                if (Authorized(c) is IResult denied)
                    return denied;
                var file = (await c.Request.ReadFormAsync(c.RequestAborted)).Files["blob-cfg"];
                if (file == null)
                    return Error(11, "blob-cfg");
                using var reader = new StreamReader(file.OpenReadStream(), Encoding.UTF8);
                string xml = await reader.ReadToEndAsync();
                var document = new XmlDocument();
                document.LoadXml(xml);
                // The unit gives every directory user without one a Uuid.
                foreach (XmlElement user in document.SelectNodes("/DeviceDatabase/Directory/User")!)
                    if (user["Uuid"] == null)
                        user.AppendChild(document.CreateElement("Uuid")).InnerText = Guid.NewGuid().ToString();
                lock (log)
                    configuration = document.OuterXml;
                Configurations.Add(xml);
                return Results.Json(new { success = true });
            });
            app.MapGet("/api/log/subscribe", (HttpContext c) =>
            {
                if (Authorized(c) is IResult denied)
                    return denied;
                lock (log)
                {
                    int id = subscriptions.Count + 1;
                    // A new subscription starts at the first logged event, so earlier events are
                    // pulled too, and the include, filter and duration arguments are ignored and a
                    // subscription never expires; a 2N unit by default delivers only events logged
                    // after subscribing and drops a subscription left unpulled for its duration.
                    subscriptions[id] = 0;
                    return Results.Json(new { success = true, result = new { id } });
                }
            });
            app.MapGet("/api/log/unsubscribe", (HttpContext c) =>
            {
                if (Authorized(c) is IResult denied)
                    return denied;
                lock (log)
                    return subscriptions.Remove(int.TryParse(c.Request.Query["id"], out var id) ? id : 0) ? Results.Json(new { success = true }) : Error(12, "id");
            });
            app.MapGet("/api/log/pull", async (HttpContext c) =>
            {
                if (Authorized(c) is IResult denied)
                    return denied;
                int id = int.TryParse(c.Request.Query["id"], out var i) ? i : 0;
                int timeout = int.TryParse(c.Request.Query["timeout"], out var t) ? t : 0;
                using var wait = CancellationTokenSource.CreateLinkedTokenSource(c.RequestAborted, stop.Token);
                wait.CancelAfter(TimeSpan.FromSeconds(timeout));
                while (true)
                {
                    lock (log)
                    {
                        if (!subscriptions.TryGetValue(id, out var next))
                            return Error(12, "id");
                        if (next < log.Count || wait.IsCancellationRequested)
                        {
                            subscriptions[id] = log.Count;
                            // upTime and tzShift are always 0 here; a 2N unit fills them with its
                            // uptime and its time-zone shift.
                            var events = log.Skip(next).Select((e, n) => new { id = next + n + 1, utcTime = e.UtcTime, upTime = 0, tzShift = 0, @event = e.Name, @params = e.Params }).ToArray();
                            return Results.Json(new { success = true, result = new { events } });
                        }
                    }
                    try
                    {
                        await logChanged.WaitAsync(wait.Token);
                    }
                    catch (OperationCanceledException)
                    {
                    }
                }
            });
            app.MapPost("/synchronize", async (HttpContext c) =>
            {
                var client = await c.Connection.GetClientCertificateAsync(c.RequestAborted);
                if (client == null)
                    return Results.StatusCode(403);
                var request = await JsonSerializer.DeserializeAsync<SynchronizeRequest>(c.Request.Body, new JsonSerializerOptions { PropertyNameCaseInsensitive = true }, c.RequestAborted);
                PbxSynchronizations.Add((request!, client.Subject));
                return Results.Json(request!.Extentions.Count);
            });

            await app.StartAsync();
            Port = new Uri(app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First()).Port;
        }

        /// <summary>Null when the request carries the unit's login (Basic); else the unit's 401 answer.</summary>
        private IResult Authorized(HttpContext c)
        {
            // Only Basic credentials are accepted here; a 2N unit can also be set to Digest
            // authentication.
            string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(login + ":" + password));
            if (c.Request.Headers.Authorization.ToString() == expected)
                return null;
            c.Response.Headers.WWWAuthenticate = "Basic realm=\"HTTP API\"";
            return Results.Json(new { success = false, error = new { code = 9, description = "authorization required" } }, statusCode: 401);
        }

        private static IResult Error(int code, string param) => Results.Json(new { success = false, error = new { code, param, description = "invalid parameter value" } });

        private static string Resource(string name)
        {
            using var reader = new StreamReader(typeof(Intercom2NUnit).Assembly.GetManifestResourceStream("Intercom2NUnit." + name)!);
            return reader.ReadToEnd();
        }

        public async ValueTask DisposeAsync()
        {
            stop.Cancel();
            if (app != null)
            {
                await app.StopAsync();
                await app.DisposeAsync();
            }
        }
    }
}
