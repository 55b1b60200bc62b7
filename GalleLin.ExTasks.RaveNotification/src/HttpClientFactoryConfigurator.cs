/*
 * Supplies the primary HTTP handler for each named client built by the HTTP client factory. The
 * server URL and credentials are recovered from the client name itself through
 * HttpClientNameHelper. Each handler holds Basic credentials for the server's base URI and sends
 * them pre-emptively. It bypasses any proxy and accepts a server certificate only when TLS
 * validation reports no errors.
 */
using Dazinator.Extensions.Options;
using Microsoft.Extensions.Http;
using System;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.RaveNotification;

public class HttpClientFactoryConfigurator : IHttpClientFactoryConfigurator
{
  private readonly HttpClientNameHelper nameHelper;

  public HttpClientFactoryConfigurator(HttpClientNameHelper nameHelper)
  {
    this.nameHelper = nameHelper;
  }

  public void Configure(string httpClientName, HttpClientFactoryOptions options)
  {
    // The action runs each time the factory builds a handler for this name, not when Configure is
    // called, so the settings are decoded at handler-build time.
    options.HttpMessageHandlerBuilderActions.Add((Action<HttpMessageHandlerBuilder>) (a =>
    {
      GalleLin.ServerCommon.Models.WebServerSettings settings = this.nameHelper.GetSettings(httpClientName);
      Uri baseAddress = new Uri(settings.Url);
      NetworkCredential credential = new NetworkCredential(settings.Login, settings.Password);
      CredentialCache credentialCache = new CredentialCache();
      // The credential cache matches requests by URI prefix, so Basic credentials go to any
      // request under the configured URL.
      credentialCache.Add(baseAddress, "Basic", credential);
      HttpClientHandler httpClientHandler = new HttpClientHandler();
      httpClientHandler.Credentials = (ICredentials)credentialCache;
      httpClientHandler.UseProxy = false;
      httpClientHandler.Proxy = (IWebProxy) null;
      httpClientHandler.PreAuthenticate = true;
      // Returns true only for SslPolicyErrors.None, so any certificate error fails the connection.
      httpClientHandler.ServerCertificateCustomValidationCallback = (Func<HttpRequestMessage, System.Security.Cryptography.X509Certificates.X509Certificate2, X509Chain, System.Net.Security.SslPolicyErrors, bool>) ((se, cert, chain, sslerror) => sslerror == System.Net.Security.SslPolicyErrors.None);
      a.PrimaryHandler = (HttpMessageHandler) httpClientHandler;
    }));
  }
}
