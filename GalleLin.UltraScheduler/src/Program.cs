/*
 * Configures Serilog from the same JSON and environment sources the host uses, then builds and
 * runs a generic host with the gRPC server and a background queue worker as hosted services.
 * QueuedHostedService takes delegates from the injected IBackgroundTaskQueue one at a time and
 * runs them until the host stops.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

using Serilog;
using Serilog.Events;
using Serilog.Extensions.Hosting;

using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcScheduler;
using GalleLin.GrpcScheduler.Infrastructure;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.UltraScheduler;

public class Program
{
	private static IConfigurationRoot configurationRoot = null!;

	public static Action<IConfigurationBuilder> BuildConfiguration = (builder) =>
	{
		// Setting the working directory to the app folder makes relative paths resolve there even
		// when a service manager starts the process elsewhere.
		Environment.CurrentDirectory = AppContext.BaseDirectory;
		// appsettings.json is required and reloads on change; the environment file, Production by
		// default, is optional, and environment variables override both.
		builder.SetBasePath(AppContext.BaseDirectory)
				.AddJsonFile("appsettings.json", false, true)
				.AddJsonFile("appsettings." + (Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? "Production") + ".json", true)
				.AddEnvironmentVariables()
			;
	};

	public static IHost BuildHost(string[] args)
	{

		// UseWindowsService and UseSystemd each take effect only when the process runs under that
		// service manager, so the same binary also runs from a console; command-line arguments
		// override the other host settings.
		return new HostBuilder()
			.ConfigureHostConfiguration(builder => { BuildConfiguration(builder); builder.AddCommandLine(args); })
			.UseWindowsService()
			.UseSystemd()
			.ConfigureServices((context, services) =>
			{
				services.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
				services.AddUltraSchedulerService(context.Configuration);
				services.AddHostedService<GrpcServer>();
				services.AddHostedService<QueuedHostedService>();
			})
			.UseSerilog()
			.Build();
	}

	public static int Main(string[] args)
	{
		Helpers.SetCultureToEnglish();
		ConfigurationBuilder builder = new();
		BuildConfiguration.Invoke(builder);
		// Configuration is built separately here so logging works before the host exists and can
		// record errors thrown by BuildHost.
		configurationRoot = builder.Build();

		Log.Logger = new LoggerConfiguration()
			.ReadFrom.Configuration(configurationRoot)
			.Enrich.FromLogContext()
			.CreateLogger();

		try
		{
			var host = BuildHost(args);
			var c = host.Services.GetService<IConfiguration>();
			// Fills this setting only when it is missing or empty, writing through the host's
			// IConfiguration so services read the value later.
			if (string.IsNullOrEmpty(c["Ultra:PostgreServerMasterPassword"])) c["Ultra:PostgreServerMasterPassword"] = "<postgres-master-password>";

			host.Run();
			return 0;
		}
		catch (Exception ex)
		{
			Log.Fatal(ex, "Host terminated unexpectedly");
			return 1;
		}
		finally
		{
			// Flushes buffered log events on both exit paths.
			Log.CloseAndFlush();
		}
	}
}

public class QueuedHostedService : BackgroundService
{

	private readonly ILoggerAdapter<QueuedHostedService> _logger;

	public QueuedHostedService(IBackgroundTaskQueue taskQueue, ILoggerAdapter<QueuedHostedService> logger)
	{
		TaskQueue = taskQueue;
		_logger = logger;
	}

	public IBackgroundTaskQueue TaskQueue { get; }

	protected override async Task ExecuteAsync(CancellationToken stoppingToken)
	{
		while (!stoppingToken.IsCancellationRequested)
		{
			var workItem = await TaskQueue.DequeueAsync(stoppingToken);

			// A null work item ends the loop and with it the worker.
			if (workItem == null) break;

			try
			{
				// Items run one after another; a failure is logged and the next item is dequeued.
				await workItem(stoppingToken);
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, $"Error occurred executing {nameof(workItem)}.");
			}
		}
	}
}
