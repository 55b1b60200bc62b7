/*
 * Registers the gRPC scheduler endpoint classes, their AutoMapper profile and the shared error
 * interceptor in the dependency-injection container. It then passes the same collection and
 * configuration to the scheduler services layer, which registers the backing implementations these
 * endpoints get injected.
 */
using AutoMapper;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using GalleLin.GrpcCommon;
using GalleLin.GrpcCommonScheduler;

namespace GalleLin.GrpcScheduler.Infrastructure
{
    public static class ServiceConfigurationExtention
    {
        public static void AddUltraSchedulerService(this IServiceCollection serviceCollection, IConfiguration Configuration)
        {
            // AutoMapper looks for profiles in the assembly that holds SchedulerAutomapperProfile,
            // and the IMapper the endpoints receive is built from them.
            serviceCollection.AddAutoMapper(typeof(SchedulerAutomapperProfile));
            // Transient registration gives each resolution its own instance, so endpoint classes
            // keep no state between calls.
            serviceCollection.AddTransient<BackupRestoreDatabase>();
            serviceCollection.AddTransient<CardholderImportExport>();
            serviceCollection.AddTransient<HistoricalLog>();
            serviceCollection.AddTransient<LongOperation>();
            serviceCollection.AddTransient<Scheduler>();
            serviceCollection.AddTransient<ServiceRestart>();
            serviceCollection.AddTransient<FenrivexNotification>();
            serviceCollection.AddTransient<Updater>();
            serviceCollection.AddTransient<UserSession>();
            serviceCollection.AddTransient<DbTools>();
            // TryAddSingleton adds the interceptor only when no registration for its type exists
            // yet, so other setup code that also registers it does not create a second one.
            serviceCollection.TryAddSingleton<GalleLin.GrpcCommon.ErrorHandlingInterceptor>();

            GalleLin.Services.Scheduler.ServiceConfigurationExtention.AddUltraScheduler(serviceCollection, Configuration);
        }
    }
}
