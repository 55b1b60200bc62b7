/*
 * Builds the primary HTTP handler for each named DigitalWatchDog client. The client name itself
 * carries the server URL, login and password, which HttpClientNameHelper decodes each time a
 * handler is built. When the shared DWProxyServerConfig enables a proxy, the handler is routed
 * through it. The proxy login is the customer's company name, read from the database once per
 * configurator instance.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using System.Net.Http.Headers;
using GalleLin.Common;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Common.Interfaces;

namespace GalleLin.ExTasks.DigitalWatchDogCCTV
{
    public class HttpClientFactoryConfigurator : IHttpClientFactoryConfigurator
    {
        #region Fields
        private readonly HttpClientNameHelper nameHelper;
        private readonly DWProxyServerConfig config;
        private readonly IServiceScopeFactory scopeFactory;
        private readonly ILoggerAdapter<HttpClientFactoryConfigurator> logger;
        /// <summary>
        /// Cached after the first lookup that finds a name. It stays empty if the lookup fails or
        /// finds no company, and then no proxy is set.
        /// </summary>
        private string CompanyName = string.Empty;
        #endregion
        public HttpClientFactoryConfigurator(HttpClientNameHelper nameHelper,
                                    DWProxyServerConfig config,
                                    IServiceScopeFactory scopeFactory,
                                    ILoggerAdapter<HttpClientFactoryConfigurator> logger)
        {
            this.nameHelper = nameHelper;
            this.config = config;
            this.scopeFactory = scopeFactory;
            this.logger = logger;
        }
        public void Configure(string httpClientName, HttpClientFactoryOptions options)
        {
            // The action runs each time the factory builds a handler for this name, not once when
            // Configure is called.
            options.HttpMessageHandlerBuilderActions.Add((a) =>
            {
                var clientsetting = nameHelper.GetSettings(httpClientName);
                string serviceUrl = clientsetting.Url;
                var credential = new NetworkCredential(clientsetting.Login, clientsetting.Password);
                var credentialsCache = new CredentialCache();
                // Both schemes are registered for the same URL, so the handler can answer either a
                // Digest or a Basic challenge with the same login.
                credentialsCache.Add(new Uri(serviceUrl), "Digest", credential);
                credentialsCache.Add(new Uri(serviceUrl), "Basic", credential);
                var httpClientHandler = new HttpClientHandler
                {
                    Credentials = credentialsCache,
                    UseProxy = true, 
                    Proxy = null
                };
                a.PrimaryHandler = httpClientHandler;
                if (config.UseProxy)
                {
                    if (string.IsNullOrEmpty(CompanyName))
                    {
                        try
                        {
                            using var scope = scopeFactory.CreateAsyncScope();
                            var db = scope.ServiceProvider.GetService<DataProvider.Interfaces.IMillenniumMaster>()!;
                            db.Open();
                            CompanyName = db.Companies_GetList(config.CompanyID)?.FirstOrDefault()?.Name ?? string.Empty;
                        } 
                        catch(Exception ex)
                        {
                            logger.LogError(ex, this.GetFullName(nameof(this.Configure)));
                        }
                    }
                    // Without a company name, the handler stays as built above, with no explicit
                    // proxy, even when the config asks for one.
                    if (!string.IsNullOrEmpty(CompanyName))
                    {
                        WebProxy webProxy = new WebProxy(config.ProxyAddress, config.ProxyPort);
                        webProxy.UseDefaultCredentials = false;
                        // The proxy receives the company name as the user, with an empty password.
                        webProxy.Credentials = new NetworkCredential(CompanyName, string.Empty);
                        httpClientHandler.Proxy = webProxy;
                        httpClientHandler.UseProxy = true;
                    }
                }
            });
        }
    }
}
