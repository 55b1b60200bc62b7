/*
 * Starts the external-task manager as a host that runs the gRPC server as a hosted service,
 * running as a Windows service or under systemd where one of them launched it. Configuration is
 * built twice from the same BuildConfiguration delegate plus the command line: once in Main, only
 * to set up Serilog before the host exists, and again inside the host for the services. Any
 * exception from building or running the host is logged as fatal and turned into exit code 1.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Serilog;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcExTaskManager.Infrastructure;
using GalleLin.ServerCommon.Services;

namespace GalleLin.UltraExTaskManager;

/// <summary>
/// Main class: the external-task manager's start, modelled on the controller manager's (GalleLin.UltraControllerManager).
/// </summary>
public class Program
{
    public static Action<IConfigurationBuilder> BuildConfiguration = builder =>
    {
        // Makes relative paths resolve against the executable's folder rather than the folder the
        // process was started from, which differs when run as a service.
        Environment.CurrentDirectory = AppContext.BaseDirectory;
        // An unset variable selects Production, so only appsettings.Production.json is then tried
        // as the optional override.
        string env = Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? "Production";
        // Later sources override earlier ones; appsettings.json is required, so Build throws when
        // it is missing.
        builder.SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json", optional: false, reloadOnChange: true).AddJsonFile($"appsettings.{env}.json", optional: true).AddJsonFile("multicustomermode.json", optional: true, reloadOnChange: true).AddEnvironmentVariables();
    };

    /// <summary>
    /// Command-line arguments (--Ultra:ServicesConfiguration:ServerPort=...) override the files and
    /// the environment.
    /// </summary>
    public static IHost BuildHost(string[] args)
    {
        return new HostBuilder()
            .ConfigureHostConfiguration(builder => { BuildConfiguration(builder); builder.AddCommandLine(args); })
            .UseWindowsService()
            .UseSystemd()
            .ConfigureServices((context, services) =>
            {
                // Open generic registration: each ILoggerAdapter<T> asked for gets its own
                // LoggerAdapter<T>.
                services.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
                services.AddUltraExTaskManagerService(context.Configuration);
                services.AddHostedService<GrpcServer>();
            })
            .UseSerilog()
            .Build();
    }

    /// <summary>
    /// Entry point
    /// </summary>
    /// <param name="args">Caller arguments</param>
    public static int Main(string[] args)
    {
        Helpers.SetCultureToEnglish();
        var builder = new ConfigurationBuilder();
        BuildConfiguration(builder);
        builder.AddCommandLine(args);
        var configurationRoot = builder.Build();

        var loggerConfiguration = new LoggerConfiguration();
        // Returns a message describing a log-file setup problem, or an empty one; it can only be
        // written once the logger below exists.
        string logMessage = ConfigureLogFilesHelper.ConfigureLogFiles(loggerConfiguration, configurationRoot);
        Log.Logger = loggerConfiguration.Enrich.FromLogContext().CreateLogger();
        if (!string.IsNullOrEmpty(logMessage))
        {
            Log.Logger.Error(logMessage);
        }
        try
        {
            Log.Logger.Information(Environment.CurrentDirectory);
            // Run blocks until the host shuts down.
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
            // Flushes buffered log sinks on both the normal and the fatal path.
            Log.CloseAndFlush();
        }
    }
}
