/*
 * Entry point that builds configuration, sets up Serilog and runs a generic host. The host can run
 * as a Windows service or a systemd unit and hosts GrpcServer along with the routing,
 * controller-manager and ex-task-manager registrations.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Serilog;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcRoutingManager.Infrastructure;
using GalleLin.GrpcControllerManagerClient.Infrastructure;
using GalleLin.GrpcExTaskManagerClient.Infrastructure;

namespace GalleLin.UltraRoutingManager
{
	public class Program
	{
		/// <summary>
		/// Used twice: once in Main to configure the logger before the host exists, and again as
		/// host configuration. appsettings.json is required and reloads on change. The
		/// environment-specific file, named from ASPNETCORE_ENVIRONMENT and falling back to
		/// Production, is optional. Environment variables override both files.
		/// </summary>
		public static Action<IConfigurationBuilder> BuildConfiguration = (builder) =>
		{
			Environment.CurrentDirectory = AppContext.BaseDirectory; // this is necessary to run the executable as a service
			builder
				.SetBasePath(AppContext.BaseDirectory)
				.AddJsonFile("appsettings.json", false, true)
				.AddJsonFile($"appsettings.{Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? "Production"}.json", true)
				.AddEnvironmentVariables();
		};

		private static IConfigurationRoot configurationRoot = null!;

		public static IHost BuildHost(string[] args)
		{
			// Command-line arguments are added after BuildConfiguration, so they override the JSON
			// files and environment variables.
			return new HostBuilder()
				.ConfigureHostConfiguration(builder => { BuildConfiguration(builder); builder.AddCommandLine(args); })
				.UseWindowsService()
				.UseSystemd()
				.ConfigureServices((context, services) =>
				{
					// An open generic registration gives every class its own ILoggerAdapter<T>.
					services.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
					services.AddUltraRoutingManagerService(context.Configuration);
					services.AddUltraControllerManagerClient(context.Configuration);
					services.AddUltraExTaskManagerClient(context.Configuration);
					services.AddHostedService<GrpcServer>();
				})
				.UseSerilog()
				.Build();
		}

		public static int Main(string[] args)
		{
			Helpers.SetCultureToEnglish();
			var builder = new ConfigurationBuilder();
			BuildConfiguration(builder);
			// The logger is built from this separate configuration so that errors raised while
			// building or running the host can still be logged.
			configurationRoot = builder.Build();
			Log.Logger = new LoggerConfiguration()
				.ReadFrom.Configuration(configurationRoot)
				.Enrich.FromLogContext()
				.CreateLogger();

			try
			{
				// Run blocks until the host shuts down, and exceptions reaching here produce exit
				// code 1.
				BuildHost(args).Run();
				return 0;
			}
			catch (Exception ex)
			{
				Log.Fatal(ex, "Host terminated unexpectedly");
				return 1;
			}
			finally
			{
				Log.CloseAndFlush();
			}
		}
	}
}
