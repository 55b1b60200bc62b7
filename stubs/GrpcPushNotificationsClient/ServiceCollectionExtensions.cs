// Stand-in for GrpcPushNotificationsClient.AddPushNotificatinosClient (push-notification client library):
// registers PushNotificationsClientClient with the gRPC client factory. The server address is the setting
// Ultra:ServicesConfiguration:PushNotifications; with no setting the client has no address and a send fails.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PushNotifications.Grpc.PushNotificationsClient;

namespace GrpcPushNotificationsClient
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddPushNotificatinosClient(this IServiceCollection serviceCollection, IConfiguration configuration)
        {
            serviceCollection.AddGrpcClient<PushNotificationsClientClient>(o =>
            {
                var address = configuration["Ultra:ServicesConfiguration:PushNotifications"];
                if (!string.IsNullOrEmpty(address))
                    o.Address = new Uri(address);
            });
            return serviceCollection;
        }
    }
}
