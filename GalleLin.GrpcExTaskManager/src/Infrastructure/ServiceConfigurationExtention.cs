/*
 * Registers the three gRPC service classes and what they depend on in the dependency-injection
 * container. The public extension adds the service classes as transient, then calls the private
 * helper. The helper adds the AutoMapper profile, the error interceptor, a database context named
 * after the RALNERIXExTaskManager entry in PublicConst.Services, a generic logger adapter and the
 * ex-task manager services.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider;
using GalleLin.GrpcCommon;
using GalleLin.GrpcCommonExTaskManager;
using GalleLin.GrpcExTaskManager.Services;
using GalleLin.Services.ExTaskManager;

namespace GalleLin.GrpcExTaskManager.Infrastructure;

public static class ServiceConfigurationExtention
{
    public static void AddUltraExTaskManagerService(this IServiceCollection serviceCollection, IConfiguration Configuration)
    {
        serviceCollection.AddTransient<Services.ExTaskManager>();
        serviceCollection.AddTransient<ControllerManager>();
        serviceCollection.AddTransient<Services.HardwareEventMessage>();

        RegisterServices(serviceCollection, Configuration);
    }

    private static void RegisterServices(this IServiceCollection serviceCollection, IConfiguration Configuration)
    {
        serviceCollection.AddAutoMapper(typeof(ExTaskManagerAutomapperProfile));
        // TryAddSingleton keeps any interceptor already registered, so calling this twice does not
        // add a second one.
        serviceCollection.TryAddSingleton<ErrorHandlingInterceptor>();
        serviceCollection.AddScopedMasterTransientDbContext(Configuration, PublicConst.Services[GalleLin.Common.Services.RALNERIXExTaskManager].DisplayName);
        serviceCollection.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
        serviceCollection.AddUltraExTaskManager(Configuration);
    }
}
