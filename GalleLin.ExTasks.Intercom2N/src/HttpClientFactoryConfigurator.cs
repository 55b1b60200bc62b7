/*
 * Supplies the primary message handler for each named HttpClient the factory builds. The client
 * named "PbxHttpClient" gets a handler that presents an embedded client certificate and accepts
 * the server only if its chain contains an embedded CA certificate. Any other name is decoded by
 * HttpClientNameHelper into a URL and credentials for Digest and Basic authentication. When the
 * shared config enables a proxy, these clients are also sent through it, using the company name
 * looked up through IMillenniumMaster as the proxy user.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.Intercom2N
{
	public class HttpClientFactoryConfigurator : IHttpClientFactoryConfigurator
	{
		private readonly HttpClientNameHelper nameHelper;
		private readonly Intercom2NProxyServerConfig config;
		private readonly IServiceScopeFactory scopeFactory;
		private readonly ILoggerAdapter<HttpClientFactoryConfigurator> logger;
		/// <summary>
		/// Static, so one CA certificate is loaded lazily on the first validation and then shared
		/// by all instances.
		/// </summary>
		static X509Certificate2? caCertificate = null;
		/// <summary>
		/// Caches the company name for this instance; while it stays empty, the lookup is repeated
		/// each time a handler is built.
		/// </summary>
		private string CompanyName = string.Empty;

		public HttpClientFactoryConfigurator(HttpClientNameHelper nameHelper, Intercom2NProxyServerConfig config, IServiceScopeFactory scopeFactory, ILoggerAdapter<HttpClientFactoryConfigurator> logger)
		{
			this.nameHelper = nameHelper;
			this.config = config;
			this.scopeFactory = scopeFactory;
			this.logger = logger;
		}

		/// <summary>
		/// Метод, который вызывается один раз. Запоминает обработчики запросов в список options.HttpMessageHandlerBuilderActions
		/// </summary>
		/// <param name="httpClientName">Имя клиентского подключения</param>
		/// <param name="options">Ссылка на обработчики запросов</param>
		public void Configure(string httpClientName, HttpClientFactoryOptions options)
		{
			// Exact, case-sensitive comparison; every other name is treated as an encoded settings
			// name.
			if (httpClientName.Equals("PbxHttpClient"))
				options.HttpMessageHandlerBuilderActions.Add(PbxServerRequest);
			else
				options.HttpMessageHandlerBuilderActions.Add((builder) =>
				{
					// The settings are recovered from the client name itself, which
					// HttpClientNameHelper builds from the URL, login and password.
					var model = nameHelper.GetSettings(httpClientName);
					var url = model.Url;
					var creds = new NetworkCredential(model.Login, model.Password);
					var cache = new CredentialCache();
					// The same credentials are registered under both schemes for the URL, so
					// either a Digest or a Basic challenge from the device can be answered.
					cache.Add(new Uri(url), "Digest", creds);
					cache.Add(new Uri(url), "Basic", creds);
					var primaryHttpHandler = new HttpClientHandler()
					{
						Credentials = cache,
						UseProxy = false,
						Proxy = null
					};
					primaryHttpHandler.ClientCertificateOptions = ClientCertificateOption.Manual;
					builder.PrimaryHandler = primaryHttpHandler;

					if (config.UseProxy)
					{
						// The company name is looked up in a new scope with its own
						// IMillenniumMaster, taking the first company returned for
						// config.CompanyID; failures are logged and leave the name empty.
						if (string.IsNullOrEmpty(CompanyName))
							try
							{
								using (var scope = scopeFactory.CreateAsyncScope())
								{
									var MillenniumMaster = scope.ServiceProvider.GetService<DataProvider.Interfaces.IMillenniumMaster>()!;
									MillenniumMaster.Open();
									CompanyName = MillenniumMaster.Companies_GetList(config.CompanyID)?.FirstOrDefault()?.Name ?? string.Empty;
								}
							}
							catch (Exception e)
							{
								logger.LogError(e, this.GetFullName("Configure"));
							}
						// Without a company name the client connects directly, even though the
						// config asks for a proxy.
						if (!string.IsNullOrEmpty(CompanyName))
						{
							var proxy = new WebProxy(config.ProxyAddress, config.ProxyPort);
							proxy.UseDefaultCredentials = false;
							// The company name is the proxy user name and the password is empty.
							proxy.Credentials = new NetworkCredential(CompanyName, string.Empty);
							primaryHttpHandler.Proxy = proxy;
							primaryHttpHandler.UseProxy = true;
						}
					}
				});
		}

		private void PbxServerRequest(HttpMessageHandlerBuilder builder)
		{
			// The client certificate is loaded from the embedded resource again each time a PBX
			// handler is built.
			var cert = new X509Certificate2(ResourceHelper.GetResourceAsBytes(typeof(ExTask).Namespace, "cert.client.pfx"), "CLIENT_CERT_PASSWORD");
			var httpClientHandler = new HttpClientHandler();
			httpClientHandler.AllowAutoRedirect = false;
			httpClientHandler.ServerCertificateCustomValidationCallback = new Func<HttpRequestMessage, X509Certificate2?, X509Chain?, System.Net.Security.SslPolicyErrors, bool>(ValidateCertificate);
			httpClientHandler.ClientCertificates.Add(cert);
			builder.PrimaryHandler = httpClientHandler;
		}

		/// <summary>
		/// SslPolicyErrors are ignored. The server is accepted only when some element of the built
		/// chain equals the embedded CA, with X509Certificate equality comparing issuer and serial
		/// number. A null chain is rejected.
		/// </summary>
		bool ValidateCertificate(HttpRequestMessage request, X509Certificate2? certificate, X509Chain? chain, System.Net.Security.SslPolicyErrors policy)
		{
			if (caCertificate is null)
				caCertificate = new X509Certificate2(ResourceHelper.GetResourceAsBytes(typeof(ExTask).Namespace, "cert.ca.pem"));
			if (chain is not null)
				foreach (var element in chain.ChainElements)
					if (element.Certificate.Equals(caCertificate))
						return true;
			return false;
		}
	}
}
