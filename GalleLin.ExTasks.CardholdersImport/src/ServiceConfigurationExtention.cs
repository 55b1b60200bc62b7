/*
 * Registers the cardholder-import services in a caller-supplied collection and turns it into a
 * provider. GetServiceProvider adds the shared registrations from RegisterInterfaces first and
 * this task's own after them. For any interface registered by both, resolving a single instance
 * therefore yields the one added here.
 */
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.CardholdersImport.Interfaces;
using GalleLin.ServerCommon.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ExTasks.CardholdersImport.Services;
using GalleLin.ServerCommon.Services;
using GalleLin.ServerCommon.Services.CardholdersImport;
using GalleLin.Common;

namespace GalleLin.ExTasks.CardholdersImport
{
    public static class ServiceConfigurationExtention
    {
        private static void AddExTask(this IServiceCollection serviceCollection)
        {
            // ExTask
            _ = serviceCollection.AddScoped<IExTaskModule, Services.CardholdersImport>();
            // import
            _ = serviceCollection.AddScoped<IConfigReader, Services.ConfigReader>();
            _ = serviceCollection.AddScoped<IImporter, Services.Importer>();
            // The DB operation helper is transient, so each resolution gets a new instance, while
            // the other services here are scoped.
            _ = serviceCollection.AddTransient<ICardholderDbOperationHelper, CardholderDbOperationHelper>();
            _ = serviceCollection.AddScoped<ICardholderImportBackgroundTask, CardholderImport>();
            _ = serviceCollection.AddScoped<ICardholdersDeleteBackgroundTask, CardholdersDelete>();
            // services
            _ = serviceCollection.AddScoped<ILongOperation, NullLongOperation>();
            _ = serviceCollection.AddScoped<IFilesHelper, FilesHelper>();
        }
        /// <summary>
        /// Each call appends the registrations again and builds a new, independent provider.
        /// ExTask.StartAsync calls it once per start.
        /// </summary>
        public static IServiceProvider GetServiceProvider(this IServiceCollection serviceCollection)
        {
            RegisterInterfaces.CardholderImportRegisterInterfaces(serviceCollection);
            AddExTask(serviceCollection);
            return serviceCollection.BuildServiceProvider();
        }
    }
}
