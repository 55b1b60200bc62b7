/*
 * Registers the module's services, including named HTTP client setup whose options are produced
 * per client name, and builds the provider that ExTask uses.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Dazinator.Extensions.Options;
using Dazinator.Extensions.Http;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ExTasks.DigitalWatchDogCCTV.Services;

namespace GalleLin.ExTasks.DigitalWatchDogCCTV
{
    public static class ServiceConfigurationExtention
    {
        #region ExTask 
        private static void AddExTask(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<DWProxyServerConfig>()//must be one for all
                             .AddSingleton<HttpClientNameHelper>()//must be singleton for all
                             .AddTransient<IHttpAuthentication, HttpAuthenticationEmpty>()
                             .AddTransient<HttpClientFactoryConfigurator>()//instance for every customer
                             .AddTransient<IHttpClient, HttpClientHelper>()
                             .AddScoped<IExTaskModule, Services.DigitalWatchDogCCTV>()
                             .ConfigureHttpClientFactoryOptions()
                             .From((sp, httpClientName, options) =>
                             {
                                 sp.GetService<HttpClientFactoryConfigurator>()!.Configure(httpClientName, options);
                             })
                             .AddHttpClient();
        }
        #endregion

        /// <summary>
        /// Each call adds the registrations to the given collection again before building a new
        /// provider.
        /// </summary>
        public static IServiceProvider GetServiceProvider(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddExTask();
            return serviceCollection.BuildServiceProvider();
        }
    }
}
