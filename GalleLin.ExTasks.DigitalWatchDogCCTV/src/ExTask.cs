/*
 * Plugs the DigitalWatchDog CCTV module into the host through IExTask, and reports its assembly
 * title and version through IVersion. StartAsync must run first. It builds the service provider,
 * loads proxy settings from a JSON file beside the application into the shared
 * DWProxyServerConfig, then resolves and starts the IExTaskModule. StopAsync and
 * ExecuteExTaskCommand pass their calls to that module and do nothing useful before it exists.
 * Command and event messages are accepted and dropped.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using System.Net.Http.Headers;
using Newtonsoft.Json;

using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Common.Models;
using GalleLin.Common;
using GalleLin.ExTasks.DigitalWatchDogCCTV.Services;

namespace GalleLin.ExTasks.DigitalWatchDogCCTV;

public class ExTask:IExTask, IVersion
{
    private IServiceProvider serviceProvider;
    private ILoggerAdapter<ExTask> logger;
    private IExTaskModule? cctv;
    /// <summary>
    /// Set only once the module has started, so GetVersion skips logging during startup.
    /// </summary>
    private bool isModuleStarted;
    #region IVersion
    public Task<ComponentVersion> GetVersion()
    {
        if (isModuleStarted)
        {
            logger?.LogInformation(this.GetFullName(nameof(GetVersion)));
        }

        ComponentVersion version = new ComponentVersion(ComponentCategories.ExTask);
        var a = Assembly.GetAssembly(GetType())!;

        version!.ProductName = a.GetCustomAttribute<AssemblyTitleAttribute>()!.Title;
        version.ProductVersion = a.GetName().Version;

        return Task.FromResult(version);
    }
    #endregion

    #region IExTask
    public Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default)
    {
        return Task.CompletedTask;
    }

    public Task SendEventMessageAsync(HardwareEventMessage[] commands, CancellationToken cancellation = default)
    {
        return Task.CompletedTask;
    }

    public async Task StartAsync(int CustomerID, string DatabaseName, IServiceCollection serviceCollection, IModulesHolder TasksHolder, CancellationToken cancellation = default)
    {
        serviceProvider = serviceCollection.GetServiceProvider();
        logger = serviceProvider.GetService<ILoggerAdapter<ExTask>>();
        // Runs before the module is resolved, so the singleton proxy config is filled before any
        // HTTP client handler reads it.
        await ReadConfiguration(CustomerID);

        cctv = serviceProvider.GetRequiredService<IExTaskModule>();
        await cctv!.Start(CustomerID, DatabaseName, TasksHolder);
        isModuleStarted = true;
    }

    public Task StopAsync(CancellationToken cancellation = default)
    {
        logger?.LogInformation(this.GetFullName(nameof(StopAsync)));
        cctv?.Stop();
        return Task.CompletedTask;
    }
    public async Task<string> ExecuteExTaskCommand(ExTaskCommand command)
    {
        logger?.LogInformation($"{this.GetFullName(nameof(this.ExecuteExTaskCommand))}({command.ToJson()})");
        if (cctv == null)
        {
            // Before StartAsync, or when startup failed before the module was resolved, commands
            // get an empty reply.
            return string.Empty;
        }
        return await cctv!.ExecuteExTaskCommand(command).ConfigureAwait(false);
    }
    #endregion

    /// <summary>
    /// Failures are logged, not thrown, so StartAsync goes on with whatever the config holds: a
    /// missing file, null JSON or an exception leaves the proxy fields untouched.
    /// </summary>
    private async Task ReadConfiguration(int CompanyID)
    {
        try
        {
            DWProxyServerConfig config = serviceProvider.GetRequiredService<DWProxyServerConfig>();
            config.CompanyID = CompanyID;
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DigitalWatchDogCCTV.json");
            if (!File.Exists(filePath))
            {
                logger?.LogError($"{this.GetFullName(nameof(ReadConfiguration))}. File {filePath} not found.");
                return;
            }

            string fileText = await File.ReadAllTextAsync(filePath);
            DWProxyServerConfig? cfg = JsonConvert.DeserializeObject<DWProxyServerConfig>(fileText);
            if (cfg == null)
            {
                return;
            }
            // Proxy values are copied only as a full set: UseProxy true, a non-empty address and a
            // port above zero. For example, UseProxy true with port 0 copies nothing.
            if (cfg.UseProxy
                && !string.IsNullOrEmpty(cfg.ProxyAddress)
                && cfg.ProxyPort > 0)
            {
                config.UseProxy = cfg.UseProxy;
                config.ProxyPort = cfg.ProxyPort;
                config.ProxyAddress = cfg.ProxyAddress;
            }
        }
        catch (Exception ex)
        {
            logger?.LogError(ex, this.GetFullName(nameof(ReadConfiguration)));
        }
    }
}
