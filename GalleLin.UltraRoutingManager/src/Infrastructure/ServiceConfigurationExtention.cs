/*
 * Wires the routing manager into dependency injection. The host calls
 * AddUltraRoutingManagerService from ConfigureServices; it registers the two endpoint classes
 * first, then RegisterServices adds the shared pieces and finishes with the routing manager's own
 * registrations.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider;
using GalleLin.GrpcCommon;
using GalleLin.GrpcCommonRoutingManager;
using GalleLin.Services.RoutingManager;

namespace GalleLin.GrpcRoutingManager.Infrastructure;

public static class ServiceConfigurationExtention
{
    /// <summary>
    /// Registers the two gRPC service classes the server binds, then the mapper, interceptor,
    /// database contexts, logging and the routing manager (GalleLin.Services.RoutingManager) they call into.
    /// </summary>
    public static void AddUltraRoutingManagerService(this IServiceCollection serviceCollection, IConfiguration Configuration)
    {
        // Both endpoints are singletons, so every resolve returns one shared instance for the life
        // of the process, unlike the transient controller-manager endpoint.
        serviceCollection.AddSingleton<EventProcessor>();
        serviceCollection.AddSingleton<CommandProcessor>();

        RegisterServices(serviceCollection, Configuration);
    }

    private static void RegisterServices(this IServiceCollection serviceCollection, IConfiguration Configuration)
    {
        serviceCollection.AddAutoMapper(typeof(RoutingManagerAutomapperProfile));
        // TryAddSingleton keeps any interceptor that is already registered instead of adding a
        // second one.
        serviceCollection.TryAddSingleton<ErrorHandlingInterceptor>();
        serviceCollection.AddScopedMasterTransientDbContext(Configuration, PublicConst.Services[GalleLin.Common.Services.RALNERIXRoutingManager].DisplayName);
        serviceCollection.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
        serviceCollection.AddUltraRoutingManager(Configuration);
    }
}
