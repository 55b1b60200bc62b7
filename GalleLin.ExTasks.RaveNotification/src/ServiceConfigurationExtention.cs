/*
 * Registers the notification task's services and builds a provider from them. HttpClientNameHelper
 * is a singleton and the other services are transient. HTTP client factory options are produced
 * for each client name by HttpClientFactoryConfigurator, so each distinct name gets handlers with
 * that name's server and credentials.
 */
using Dazinator.Extensions.Http;
using Dazinator.Extensions.Options;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.DependencyInjection;
using System;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.RaveNotification.Interfaces;
using GalleLin.ExTasks.RaveNotification.Services;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.RaveNotification;

public static class ServiceConfigurationExtention
{
  private static void AddExTask(this IServiceCollection serviceCollection)
  {
    serviceCollection.AddSingleton<HttpClientNameHelper>().AddTransient<IFilesHelper, FilesHelper>().AddTransient<IConfigurationReader, ConfigurationReader>().AddTransient<IExTaskModule, Services.RaveNotification>().AddTransient<IHttpAuthentication, HttpAuthenticationHelper>().AddTransient<HttpClientFactoryConfigurator>().AddTransient<GalleLin.Common.Interfaces.IHttpClient, HttpClientHelper>().ConfigureHttpClientFactoryOptions().From((Action<IServiceProvider, string, HttpClientFactoryOptions>) ((sp, httpClientName, options) => sp.GetRequiredService<HttpClientFactoryConfigurator>().Configure(httpClientName, options))).AddHttpClient();
  }

  public static IServiceProvider GetServiceProvider(this IServiceCollection serviceCollection)
  {
    // Registrations are added to the caller's collection on every call, so calling this twice on
    // one collection registers everything twice.
    serviceCollection.AddExTask();
    return (IServiceProvider) serviceCollection.BuildServiceProvider();
  }
}
