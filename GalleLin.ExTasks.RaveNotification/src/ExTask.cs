/*
 * Connects the Rave notification module to the host's task contract. StartAsync builds a service
 * provider from the supplied collection, resolves the logger and the IExTaskModule, starts the
 * module and reports a task-started event through the modules holder. Incoming event batches go to
 * the module one at a time, and StopAsync stops the module and reports a task-finished event.
 * StartAsync must run first, because it sets the logger, module, customer ID and holder that the
 * other members use. Command calls are accepted but do nothing.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.RaveNotification.Services;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.ExTasks.RaveNotification;

public class ExTask : IExTask, IVersion
{
  /// <summary>
  /// Assigned only in StartAsync. GetVersion and StopAsync use it without a null check, so they
  /// depend on StartAsync having run.
  /// </summary>
  private ILoggerAdapter<ExTask> logger;
  private IExTaskModule module;
  private int CustomerID;
  private IModulesHolder TasksHolder;

  public Task<string> ExecuteExTaskCommand(ExTaskCommand command)
  {
    return Task.FromResult<string>(string.Empty);
  }

  public Task<ComponentVersion> GetVersion()
  {
    logger.LogInformation(this.GetFullName("GetVersion"));
    ComponentVersion componentVersion = new ComponentVersion(ComponentCategories.ExTask);
    Assembly assembly = Assembly.GetAssembly(this.GetType());
    // GetCustomAttribute returns null when the attribute is absent, so this line needs the
    // assembly to carry an AssemblyTitleAttribute.
    componentVersion.ProductName = assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title;
    componentVersion.ProductVersion = assembly.GetName().Version;
    return Task.FromResult<ComponentVersion>(componentVersion);
  }

  public Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default (CancellationToken))
  {
    return Task.CompletedTask;
  }

  public async Task SendEventMessageAsync(
    HardwareEventMessage[] events,
    CancellationToken cancellation = default (CancellationToken))
  {
    // Events are processed in array order, and each is awaited before the next starts. An empty
    // array does nothing, and a null module makes each step an already-completed task.
    foreach (HardwareEventMessage e in events)
      await (this.module?.ProcessEventMessage(e) ?? Task.CompletedTask);
  }

  public Task StartAsync(
    int CustomerID,
    string DatabaseName,
    IServiceCollection serviceCollection,
    IModulesHolder TasksHolder,
    CancellationToken cancellation = default (CancellationToken))
  {
    this.CustomerID = CustomerID;
    this.TasksHolder = TasksHolder;
    // GetServiceProvider adds this task's registrations to the host's collection before building
    // it, so the module and its helpers can be resolved from the result.
    IServiceProvider serviceProvider = serviceCollection.GetServiceProvider();
    this.logger = serviceProvider.GetService<ILoggerAdapter<ExTask>>();
    this.module = serviceProvider.GetRequiredService<IExTaskModule>();
    // The returned task is not awaited. The module starts loading its configuration in the
    // background, so it may still have no configuration when the started event is sent.
    this.module.Start(CustomerID, DatabaseName, TasksHolder);
    IModulesHolder tasksHolder = TasksHolder;
    // ObjectID is 0 and the tenant list holds the single value 0. The object name and the single
    // format argument both come from the RaveNotification description.
    HardwareEventMessage message = new HardwareEventMessage();
    message.ObjectTypeID = ObjectType.UserDefinedTask;
    message.ObjectID = 0;
    message.Time = DateTime.Now;
    message.StateValueID = (BaseEventValue) new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.TaskStarted);
    message.ObjectName = ExTaskType.RaveNotification.GetDescriptionAttribute();
    message.Tenants = new List<int>(1)
    {
      0
    };
    message.CompanyID = CustomerID;
    message.FormatArgs = new string[1]
    {
      ExTaskType.RaveNotification.GetDescriptionAttribute()
    };
    tasksHolder.SendEvent(message);
    return Task.CompletedTask;
  }

  public Task StopAsync(CancellationToken cancellation = default (CancellationToken))
  {
    this.logger.LogInformation(this.GetFullName(nameof (StopAsync)));
    // The module is null-checked here, but the logger on the line above is not.
    this.module?.Stop();
    IModulesHolder tasksHolder = this.TasksHolder;
    HardwareEventMessage message = new HardwareEventMessage();
    message.ObjectTypeID = ObjectType.UserDefinedTask;
    message.ObjectID = 0;
    message.Time = DateTime.Now;
    message.StateValueID = (BaseEventValue) new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.TaskFinished);
    message.ObjectName = ExTaskType.RaveNotification.GetDescriptionAttribute();
    message.Tenants = new List<int>(1)
    {
      0
    };
    // Uses the customer ID stored by StartAsync, so the finished event carries the same company as
    // the started event.
    message.CompanyID = this.CustomerID;
    message.FormatArgs = new string[1]
    {
      ExTaskType.RaveNotification.GetDescriptionAttribute()
    };
    tasksHolder.SendEvent(message);
    return Task.CompletedTask;
  }
}
