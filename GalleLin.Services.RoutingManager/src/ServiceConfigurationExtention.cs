/*
 * Registers the routing manager's services in a dependency injection container, then adds the
 * scheduler and push notification clients using the given configuration. The command processor,
 * event processor and license helper are singletons shared by every consumer; the other
 * registrations are transient.
 */
using GrpcPushNotificationsClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.GrpcSchedulerClient.Infrastructure;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Services;

namespace GalleLin.Services.RoutingManager
{
    public static class ServiceConfigurationExtention
    {
        public static void AddUltraRoutingManager(this IServiceCollection serviceCollection,IConfiguration configuration)
        {
            serviceCollection.AddSingleton<ICommandProcessor, CommandProcessor>();
            serviceCollection.AddSingleton<IEventProcessor, EventProcessor>();
            serviceCollection.AddSingleton<ILicense, LicenseHelper>();
            serviceCollection.AddTransient<IExTaskLicenseHelper, ExTaskLicenseHelper>();
            serviceCollection.AddTransient<CustomerEventProcessor>();
            // Transient, so each resolution gets its own wrapper, and the wrappers' lock(this)
            // only serializes calls made through that one instance.
            serviceCollection.AddTransient<RMMillenniumNet>();
            serviceCollection.AddTransient<RMMillenniumLog>();
            serviceCollection.AddUltraSchedulerClient(configuration);
            serviceCollection.AddPushNotificatinosClient(configuration);
        }
    }
}
