/*
 * Builds configuration once up front, uses it to set up Serilog, and then builds and runs a
 * generic host. That host can run as a Windows service or a systemd unit. It registers the logger
 * adapter, the controller manager services, the routing manager client and the gRPC server as a
 * hosted service. Main must assign configurationRoot before BuildHost runs, because service
 * registration reads it.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Serilog;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcControllerManager.Infrastructure;
using GalleLin.GrpcRoutingManagerClient.Infrastructure;
using GalleLin.ServerCommon.Services;

namespace GalleLin.UltraControllerManager;

/// <summary>
/// Main class
/// </summary>
public class Program
{
    /// <summary>
    /// Assigned in Main. The registration lambda in BuildHost dereferences it with ! and expects it
    /// to be set by then.
    /// </summary>
    private static IConfigurationRoot? configurationRoot;

    public static Action<IConfigurationBuilder> BuildConfiguration = builder =>
    {
        // Pointing the current directory at the binary folder makes relative paths resolve next to
        // the executable, however the process was launched.
        Environment.CurrentDirectory = AppContext.BaseDirectory;
        string env = Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? "Production";
        // Later sources override earlier ones, so the order is appsettings.json, then the
        // per-environment file, then multicustomermode.json, and finally environment variables.
        builder.SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json", optional: false, reloadOnChange: true).AddJsonFile($"appsettings.{env}.json", optional: true).AddJsonFile("multicustomermode.json", optional: true, reloadOnChange: true).AddEnvironmentVariables();
    };

    public static IHost BuildHost(string[] args)
    {
        // The same configuration sources also feed the host configuration.
        return new HostBuilder()
            .ConfigureHostConfiguration(BuildConfiguration)
            .UseWindowsService()
            .UseSystemd()
            .ConfigureServices(services =>
            {
                // The open generic registration provides an ILoggerAdapter for any T, such as
                // ILoggerAdapter<GrpcServer>.
                services.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
                services.AddUltraControllerManagerService(configurationRoot!);
                services.AddHostedService<GrpcServer>();
                services.AddUltraRoutingManagerClient(configurationRoot!);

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
        configurationRoot = builder.Build();

        var loggerConfiguration = new LoggerConfiguration();
        // Any problem found while setting up log files comes back as a message. It can only be
        // written once the logger exists.
        string logMessage = ConfigureLogFilesHelper.ConfigureLogFiles(loggerConfiguration, configurationRoot);
        Log.Logger = loggerConfiguration.Enrich.FromLogContext().CreateLogger();
        if (!string.IsNullOrEmpty(logMessage))
        {
            Log.Logger.Error(logMessage);
        }
        try
        {
            Log.Logger.Information(Environment.CurrentDirectory);
            // Run blocks until the host stops. A normal shutdown returns 0, and an escaping
            // exception returns 1.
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
            // CloseAndFlush writes out any buffered log events before the process exits.
            Log.CloseAndFlush();
        }
    }
}
