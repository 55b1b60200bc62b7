// Stands in for the FENRIVEX mobile cloud: the outside service that GalleLin.Services.Scheduler's FENRIVEXClient joins
// (SignalR hub at /ultra?token=..., the transport the shipped settings select) and whose REST
// routes FENRIVEXActions call (api/CardSynchronize, api/CompanySynchronization, api/Cards,
// api/Doors, api/LiveView, api/VisitorCreateStatus/...). A Kestrel app on loopback (a free port).
// The hub confirms a connection (VerifyConnection) only for the company tokens it knows; the test
// sends the cloud's requests (OpenDoor, GetCards, ...) to the connected companies through Send.
// Every REST call is recorded; GET api/CardSynchronize answers with the cards registered here.
// Beside the hub, a gRPC server on loopback (plain HTTP/2, GrpcUrl) serves the UMC stream (Umc.cs).
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace FenrivexCloud
{
    /// <summary>One REST call as the cloud received it: method, path (no leading slash), query and body.</summary>
    public sealed record CloudRequest(string Method, string Path, IReadOnlyDictionary<string, string> Query, string Body);

    /// <summary>A card the cloud has registered for a company (as the cloud's CardRegistered).</summary>
    public sealed record RegisteredCard(int ID, int CardID, int CardholderID);

    public sealed class Cloud : IAsyncDisposable
    {
        private WebApplication? app;
        private Grpc.Core.Server? umc;

        /// <summary>Company tokens the cloud knows.</summary>
        public ConcurrentDictionary<string, bool> Tokens { get; } = new();

        /// <summary>Tokens confirmed through VerifyConnection, in order.</summary>
        public ConcurrentQueue<string> Verified { get; } = new();

        /// <summary>Every REST call received, oldest first.</summary>
        public ConcurrentQueue<CloudRequest> Requests { get; } = new();

        /// <summary>Cards registered in the cloud, by company token.</summary>
        public ConcurrentDictionary<string, List<RegisteredCard>> Cards { get; } = new();

        /// <summary>Base address, e.g. http://127.0.0.1:5123.</summary>
        public string Url { get; private set; } = string.Empty;

        /// <summary>The open UMC streams, by company token.</summary>
        public ConcurrentDictionary<string, UmcLink> Links { get; } = new();

        /// <summary>The UMC service's address, e.g. http://127.0.0.1:5124.</summary>
        public string GrpcUrl => $"http://127.0.0.1:{umc!.Ports.First().BoundPort}";

        public async Task StartAsync()
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            builder.Services.AddSignalR();
            builder.Services.AddSingleton(this);
            app = builder.Build();
            app.MapHub<UltraHub>("/ultra");
            app.MapGet("/api/CardSynchronize", (HttpContext c) =>
            {
                Record(c, string.Empty);
                return Results.Json(Cards.TryGetValue(c.Request.Query["Token"].ToString(), out var cards) ? cards : new List<RegisteredCard>());
            });
            app.MapPost("/api/{**route}", async (HttpContext c) =>
            {
                Record(c, await new StreamReader(c.Request.Body).ReadToEndAsync());
                return Results.Ok();
            });
            await app.StartAsync();
            Url = app.Urls.First();
            umc = new Grpc.Core.Server
            {
                Ports = { new Grpc.Core.ServerPort("127.0.0.1", 0, Grpc.Core.ServerCredentials.Insecure) },
                Services = { FENRIVEX.FENRIVEX.BindService(new UmcService(this)) },
            };
            umc.Start();
        }

        private void Record(HttpContext c, string body) =>
            Requests.Enqueue(new CloudRequest(c.Request.Method, c.Request.Path.Value!.TrimStart('/'),
                c.Request.Query.ToDictionary(x => x.Key, x => x.Value.ToString()), body));

        /// <summary>Sends a cloud request (hub method name and its argument) to every connected company.</summary>
        public Task Send(string method, object argument) =>
            app!.Services.GetRequiredService<IHubContext<UltraHub>>().Clients.All.SendAsync(method, argument);

        /// <summary>Pushes a cloud request on the UMC stream of the company with this token.</summary>
        public Task Push(string token, FENRIVEX.CommandMessages command) => Links[token].Write(command);

        public async ValueTask DisposeAsync()
        {
            if (umc != null)
                await umc.KillAsync();
            if (app != null)
            {
                await app.StopAsync();
                await app.DisposeAsync();
            }
        }
    }

    /// <summary>The cloud's hub for the scheduler's companies.</summary>
    public sealed class UltraHub : Hub
    {
        private readonly Cloud cloud;

        public UltraHub(Cloud cloud)
        {
            this.cloud = cloud;
        }

        public bool VerifyConnection(string token)
        {
            if (!cloud.Tokens.ContainsKey(token))
                return false;
            cloud.Verified.Enqueue(token);
            return true;
        }
    }
}
