using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider;
using GalleLin.GrpcCommon;
using GalleLin.GrpcCommonControllerManager;
using GalleLin.GrpcControllerManager.Services;
using GalleLin.Services.ControllerManager;

namespace GalleLin.GrpcControllerManager.Infrastructure;

public static class ServiceConfigurationExtention
{
    /// <summary>
    /// Registers the gRPC service class as transient, then the mapper, interceptor, database
    /// context, logging and server it depends on.
    /// </summary>
    public static void AddUltraControllerManagerService(this IServiceCollection serviceCollection, IConfiguration Configuration)
    {
        serviceCollection.AddTransient<GalleLin.GrpcControllerManager.Services.ControllerManager>();

        RegisterServices(serviceCollection, Configuration);
    }

    private static void RegisterServices(this IServiceCollection serviceCollection, IConfiguration Configuration)
    {
        serviceCollection.AddAutoMapper(typeof(ControllerManagerAutomapperProfile));
        serviceCollection.TryAddSingleton<ErrorHandlingInterceptor>();
        // The database context is named after the ControllerManager entry in PublicConst.Services.
        serviceCollection.AddScopedMasterTransientDbContext(Configuration, PublicConst.Services[GalleLin.Common.Services.RALNERIXControllerManager].DisplayName);
        serviceCollection.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
        // Registers the IControllerManagerServer the gRPC service calls into.
        serviceCollection.AddUltraControllerManager(Configuration);
    }
}
