// Stand-in for PushNotifications.Grpc.PushNotificationsClient.PushNotificationsClientClient (push-notification
// client library): the client the routing manager resolves from DI; it is the generated client of
// PushNotifications.proto under the name the caller uses.
using Grpc.Core;

namespace PushNotifications.Grpc.PushNotificationsClient
{
    public class PushNotificationsClientClient : global::PushNotifications.Grpc.PushNotificationsService.PushNotificationsServiceClient
    {
        public PushNotificationsClientClient(CallInvoker callInvoker) : base(callInvoker)
        {
        }
    }
}
