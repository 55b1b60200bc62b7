/*
 * Hosts the GalneTo external task. StartAsync builds a service provider from the supplied
 * collection, resolves the logger and the IExTaskModule, starts the module and reports an
 * AssemblyLoaded event through the modules holder. StopAsync stops the module and reports
 * AssemblyUnLoaded in the same way. GetVersion reads the product title and version from the
 * assembly that holds the runtime type. GetVersion and StopAsync read the fields that StartAsync
 * fills, so StartAsync has to run first.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.GalneTo;

/// <summary>
/// Main class for exodus task
/// </summary>
public class ExTask : IExTask
{
    private ILoggerAdapter<ExTask> logger;
    private IExTaskModule module;
    /// <summary>
    /// Kept so StopAsync can put the same CompanyID on the unload event that StartAsync put on the
    /// load event.
    /// </summary>
    private int CustomerID;
    private string DatabaseName;
    private IModulesHolder TasksHolder;

    /// <summary>
    /// Return command result (in JSON format)
    /// The command must be in section:
    /// 'command name: command parameters'
    /// A command without parameter:
    /// 'command name'
    /// 'command name: '
    /// For example - 'show data: 100 10'
    /// </summary>
    /// <param name="command">command name</param>
    /// <returns></returns>
    public Task<string> ExecuteExTaskCommand(ExTaskCommand command)
    {
        return Task.FromResult(string.Empty);
    }

    /// <inheritdoc/>
    public Task<ComponentVersion> GetVersion()
    {
        logger.LogInformation(Helpers.GetFullName(this, nameof(GetVersion)));
        var version = new ComponentVersion(ComponentCategories.ExTask);
        var typeInfo = Assembly.GetAssembly(GetType());
        // The assembly must carry an AssemblyTitleAttribute, because its Title is read straight
        // from the lookup result.
        version.ProductName = ((AssemblyTitleAttribute)typeInfo.GetCustomAttribute(typeof(AssemblyTitleAttribute))).Title;
        version.ProductVersion = typeInfo.GetName().Version;
        return Task.FromResult(version);
    }

    /// <inheritdoc/>
    public Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default)
    {
        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    public Task SendEventMessageAsync(HardwareEventMessage[] events, CancellationToken cancellation = default)
    {
        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    public Task StartAsync(int CustomerID, string DatabaseName, IServiceCollection serviceCollection, IModulesHolder TasksHolder, CancellationToken cancellation = default)
    {
        this.CustomerID = CustomerID;
        this.DatabaseName = DatabaseName;
        this.TasksHolder = TasksHolder;
        // GetServiceProvider first adds this module's registrations to the passed collection and
        // then builds a new provider from it, so each StartAsync call registers them again.
        var serviceProvider = serviceCollection.GetServiceProvider();
        logger = serviceProvider.GetService<ILoggerAdapter<ExTask>>();
        module = serviceProvider.GetRequiredService<IExTaskModule>();
        // Gives the module the same customer, database and holder that this class keeps.
        module.Start(CustomerID, DatabaseName, TasksHolder);
        // The load event uses ObjectID 0 and the tenant list { 0 }. The description of
        // ExTaskType.GalneTo serves as both the object name and the only format argument.
        // StopAsync sends an event of the same shape with AssemblyUnLoaded.
        TasksHolder.SendEvent(new HardwareEventMessage
        {
            ObjectTypeID = ObjectType.ExternalTask,
            ObjectID = 0,
            Time = DateTime.Now,
            StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.AssemblyLoaded),
            ObjectName = AttributeHelper.GetDescriptionAttribute(ExTaskType.GalneTo),
            Tenants = new() { 0 },
            CompanyID = CustomerID,
            FormatArgs = [AttributeHelper.GetDescriptionAttribute(ExTaskType.GalneTo)],
        });
        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    public Task StopAsync(CancellationToken cancellation = default)
    {
        logger.LogInformation(Helpers.GetFullName(this, nameof(StopAsync)));
        // The module is stopped before the unload event is sent, which reverses the start order.
        // The null-conditional skips Stop when no module was resolved.
        module?.Stop();
        TasksHolder.SendEvent(new HardwareEventMessage
        {
            ObjectTypeID = ObjectType.ExternalTask,
            ObjectID = 0,
            Time = DateTime.Now,
            StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.AssemblyUnLoaded),
            ObjectName = AttributeHelper.GetDescriptionAttribute(ExTaskType.GalneTo),
            Tenants = new() { 0 },
            CompanyID = CustomerID,
            FormatArgs = [AttributeHelper.GetDescriptionAttribute(ExTaskType.GalneTo)],
        });
        return Task.CompletedTask;
    }
}
