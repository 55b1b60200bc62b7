/*
 * Registers the Intercom2N services and builds the provider that ExTask keeps. The key link is the
 * HttpClient factory hook, which routes every named client's options through
 * HttpClientFactoryConfigurator. The registrations are added to the caller's collection before it
 * is built.
 */
using Dazinator.Extensions.Http;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.Intercom2N.Interfaces;
using GalleLin.ExTasks.Intercom2N.Services;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.Intercom2N
{
	public static class ServiceConfigurationExtention
	{
		private static void AddExTask(this IServiceCollection serviceCollection)
		{
			// A singleton, so the instance ExTask.ReadConfiguration fills is the same one the
			// configurator reads.
			serviceCollection.AddSingleton<Intercom2NProxyServerConfig>();
			// хелпер имен, под которыми регистрируются подключения
			serviceCollection.AddSingleton<HttpClientNameHelper>();
			serviceCollection.AddSingleton<IFilesHelper, FilesHelper>();
			serviceCollection.AddSingleton<ILicense, LicenseHelper>();
			serviceCollection.AddTransient<IHttpAuthentication, HttpAuthenticationEmpty>();
			// провайдер подключений, переопределение имени, под которым регистрируется подключение
			serviceCollection.AddTransient<HttpClientFactoryConfigurator>();
			serviceCollection.AddTransient<IHttpClient, HttpClientHelper>();
			serviceCollection.AddScoped<IExTaskModule, Services.Intercom>();
			serviceCollection.AddTransient<IIntercomAction, IntercomAction>();
			serviceCollection.AddTransient<I2NHelper, _2NHelper>();
			serviceCollection.AddTransient<ISendDataToPBX, SendDataToPBX>();
			// For every client name, the factory options are produced by calling Configure with
			// that name; this is how names built by HttpClientNameHelper, or "PbxHttpClient",
			// select their handler.
			serviceCollection.ConfigureHttpClientFactoryOptions().From((sp, httpClientName, options) => sp.GetService<HttpClientFactoryConfigurator>()!.Configure(httpClientName, options)).AddHttpClient();
		}

		public static IServiceProvider GetServiceProvider(this IServiceCollection serviceCollection)
		{
			serviceCollection.AddExTask();
			return serviceCollection.BuildServiceProvider();
		}
	}
}
