/*
 * Registers the controller manager, the communicator holder and the license helper as singletons.
 * It hands the service collection to CommunicatorsHolder and then adds the routing manager client
 * from the given configuration.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.GrpcRoutingManagerClient.Infrastructure;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.ControllerManager;

public static class ServiceConfigurationExtention
{
    public static void AddUltraControllerManager(this IServiceCollection serviceCollection, IConfiguration configuration)
    {
        serviceCollection.AddSingleton<IControllerManagerServer, ControllerManager>();
        serviceCollection.AddSingleton<ICommunicatorsHolderImpl, CommunicatorsHolder>();
        serviceCollection.AddSingleton<ILicense, LicenseHelper>();
        // Runs after the three registrations above, so the collection it receives already contains
        // them.
        CommunicatorsHolder.SetServiceCollection(serviceCollection);
        serviceCollection.AddUltraRoutingManagerClient(configuration);
    }
}
