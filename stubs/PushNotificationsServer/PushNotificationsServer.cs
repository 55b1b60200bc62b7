// Stands in for the push-notification server (an outside server) that the routing manager's push client
// (stubs/GrpcPushNotificationsClient, used by GalleLin.Services.RoutingManager's PushItem) calls: one gRPC server on loopback (plain
// HTTP/2, so the setting Ultra:ServicesConfiguration:PushNotifications carries an http:// address) serving
// PushNotificationsService.SendNotification. It records each push it gets, with its device token, and
// answers it as delivered; a push without a device token is answered with an error.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Grpc.Core;
using PushNotifications.Grpc;

namespace PushNotificationsServer
{
    public sealed class PushNotificationsServerStub : PushNotificationsService.PushNotificationsServiceBase, IAsyncDisposable
    {
        private readonly Server server;

        /// <summary>Every push the server got, in order.</summary>
        public BlockingCollection<PushNotificationMessage> Pushes { get; } = new BlockingCollection<PushNotificationMessage>();
        /// <summary>The address a client's setting points at.</summary>
        public string Address => $"http://127.0.0.1:{server.Ports.First().BoundPort}";

        public PushNotificationsServerStub(int port = 0)
        {
            server = new Server
            {
                Ports = { new ServerPort("127.0.0.1", port, ServerCredentials.Insecure) },
                Services = { PushNotificationsService.BindService(this) },
            };
            server.Start();
        }

        public override Task<NotificationResult> SendNotification(PushNotificationMessage request, ServerCallContext context)
        {
            Pushes.Add(request.Clone());
            if (string.IsNullOrEmpty(request.DeviceToken))
                return Task.FromResult(new NotificationResult { Error = "No device token" });
            return Task.FromResult(new NotificationResult { Response = $"delivered to {request.DeviceToken}" });
        }

        public async ValueTask DisposeAsync() => await server.ShutdownAsync();
    }
}
