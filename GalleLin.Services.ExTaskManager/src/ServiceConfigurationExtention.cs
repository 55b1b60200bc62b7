/*
 * Registers the task manager, its holder and helper services with the dependency injection
 * container, then adds the routing manager client using the given configuration.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcRoutingManagerClient.Infrastructure;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Services;

namespace GalleLin.Services.ExTaskManager
{
    public static class ServiceConfigurationExtention
    {
        public static IServiceCollection AddUltraExTaskManager(this IServiceCollection serviceCollection, IConfiguration configuration)
        {
            serviceCollection.AddSingleton<IExTaskManagerServer, ExTaskManager>();

            serviceCollection.AddSingleton<ILicense, LicenseHelper>();
            serviceCollection.AddSingleton<IExTasksHolderImpl, ExTasksHolder>();
            serviceCollection.AddSingleton<IFilesHelper, FilesHelper>();
            // Transient, so each resolution gets a new license helper rather than a shared one.
            serviceCollection.AddTransient<IExTaskLicenseHelper, ExTaskLicenseHelper>();

            // Static hand-off of the collection, made after the registrations above are in place.
            ExTasksHolder.SetServiceCollection(serviceCollection);

            // GrpcRoutingManagerClient
            serviceCollection.AddUltraRoutingManagerClient(configuration);
            // Returning the same collection lets callers chain further registrations.
            return serviceCollection;
        }
    }
}
