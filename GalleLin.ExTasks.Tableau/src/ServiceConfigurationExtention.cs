/*
 * Registers the Tableau task's services and builds a provider from them. The named client
 * "TableauClient" gets the Accept and Auth handlers. Handlers added with AddHttpMessageHandler run
 * in the order they are added, so AcceptMessageHeader sees each request first.
 */
using Microsoft.Extensions.DependencyInjection;

using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.Tableau.Common.Server;
using GalleLin.ExTasks.Tableau.Interfaces;
using GalleLin.ExTasks.Tableau.Services;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Services;

namespace GalleLin.ExTasks.Tableau;

public static class ServiceConfigurationExtention
{
  private static void AddExTask(this IServiceCollection serviceCollection)
  {
    serviceCollection.AddTransient<IHisLogDataReader, HisLogDataReader>();
    serviceCollection.AddTransient<ICsvWriterConfiguratior, CsvWriterConfiguratior>();
    // The module is resolved from the root provider built here, so it acts as one instance per
    // built provider.
    serviceCollection.AddScoped<IExTaskModule, Services.Tableau>();
    serviceCollection.AddTransient<ITableauHelper, TableauHelper>();
    serviceCollection.AddTransient<IHttpClient, HttpClientHelper>();
    serviceCollection.AddSingleton<IHttpAuthentication, HttpAuthenticationEmpty>();
    // AddHttpMessageHandler resolves these handlers from the container, so they must be
    // registered.
    serviceCollection.AddTransient<AcceptMessageHeader>();
    serviceCollection.AddTransient<AuthMessageHeader>();
    serviceCollection.AddHttpClient("TableauClient").AddHttpMessageHandler<AcceptMessageHeader>().AddHttpMessageHandler<AuthMessageHeader>();
    serviceCollection.AddSingleton<IFilesHelper, FilesHelper>();
  }

  public static IServiceProvider GetServiceProvider(this IServiceCollection serviceCollection)
  {
    // Each call adds the registrations again and builds a new provider.
    serviceCollection.AddExTask();
    return serviceCollection.BuildServiceProvider();
  }
}
