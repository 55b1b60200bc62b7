/*
 * Runs a Tableau export module as a host task. StartAsync stores the customer, database and
 * holder, builds a service provider, resolves the logger and module, starts the module and sends a
 * start event. StopAsync stops the module and sends a stop event. SendEventMessageAsync watches
 * for audit Configure events and restarts the module in the background, with a stop event and a
 * start event around the restart. Until StartAsync runs, the module is null, so commands return an
 * empty string and a reconfigure never reaches a module.
 */
using Microsoft.Extensions.DependencyInjection;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.Tableau;

public class ExTask: IExTask, IVersion
{
  private ILoggerAdapter<ExTask> logger;
  private IExTaskModule module;
  private int CustomerID;
  private string DatabaseName;
  private IModulesHolder TasksHolder;

  public Task<string> ExecuteExTaskCommand(ExTaskCommand command)
  {
    // Before StartAsync sets the module, a command resolves to an empty string instead of
    // throwing.
    return( module != null ) ? module.ExecuteExTaskCommand(command) : Task.FromResult(string.Empty);
  }

  public Task<ComponentVersion> GetVersion()
  {
    logger?.LogInformation(Helpers.GetFullName(this));
    var version = new ComponentVersion(ComponentCategories.ExTask);
    Assembly memberInfo = Assembly.GetAssembly(GetType());
    
    // The product name comes from the assembly's title attribute and the version from its assembly
    // name, so both follow the assembly that defines the runtime type.
    version.ProductName = ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(memberInfo, typeof(AssemblyTitleAttribute))!).Title;
    version.ProductVersion = memberInfo.GetName().Version;
    
    return Task.FromResult(version);
  }

  public Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default)
  {
    // Command messages are accepted and ignored.
    return Task.CompletedTask;
  }

  public Task SendEventMessageAsync(HardwareEventMessage[] events, CancellationToken cancellation = default)
  {
    foreach(var message in events)
    {
      // A restart happens only when the state is the audit state and the value is an audit
      // ValueIDs equal to Configure; the type test keeps the cast from throwing.
      if(message.StateValueID.StateID == EventStateIDs.AuditState && message.StateValueID.ValueID is EventStateValue.AuditState.ValueIDs && (EventStateValue.AuditState.ValueIDs) message.StateValueID.ValueID == EventStateValue.AuditState.ValueIDs.Configure)
      {
        // The restart runs on the thread pool and is not awaited, so this method returns before it
        // finishes and any exception from it is not seen here. Each matching message in the batch
        // starts its own restart.
        Task.Run(()=>
        {
          module?.Stop();
          TasksHolder?.SendEvent(new HardwareEventMessage
          {
            ObjectTypeID = ObjectType.SoftwareConfiguration, 
            ObjectID = 0, 
            Time = DateTime.Now, 
            StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.Stop),
            ObjectName = ExTaskType.Tableau.GetDescriptionAttribute(),
            Tenants = new List<int> { 0 }, 
            CompanyID = this.CustomerID,
            FormatArgs = new[] { ExTaskType.Tableau.GetDescriptionAttribute() }
          });
          // The restart reuses the customer, database and holder that StartAsync stored.
          module?.Start(CustomerID, DatabaseName, TasksHolder);
          TasksHolder?.SendEvent(new HardwareEventMessage
          {
            ObjectTypeID = ObjectType.SoftwareConfiguration, 
            ObjectID = 0, 
            Time = DateTime.Now, 
            StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.Start),
            ObjectName = ExTaskType.Tableau.GetDescriptionAttribute(),
            Tenants = new List<int> { 0 }, 
            CompanyID = CustomerID,
            FormatArgs = new[] { ExTaskType.Tableau.GetDescriptionAttribute() }
          });
        });
      }
    }
    return Task.CompletedTask;
  }

  public Task StartAsync(int CustomerID, string DatabaseName, IServiceCollection serviceCollection, IModulesHolder TasksHolder, CancellationToken cancellation = default)
  {
    this.CustomerID = CustomerID;
    this.DatabaseName = DatabaseName;
    this.TasksHolder = TasksHolder;
    // GetServiceProvider adds this task's registrations to the given collection and then builds a
    // provider from it.
    var allProvider = serviceCollection.GetServiceProvider();
    logger = allProvider.GetRequiredService<ILoggerAdapter<ExTask>>();
    module = allProvider.GetRequiredService<IExTaskModule>();
    // The module is started before the start event is sent, so if Start throws, no start event
    // goes out.
    module.Start(CustomerID, DatabaseName, TasksHolder);
    
    TasksHolder.SendEvent(new HardwareEventMessage
    {
      ObjectTypeID = ObjectType.SoftwareConfiguration, 
      ObjectID = 0, 
      Time = DateTime.Now, 
      StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.Start),
      ObjectName = ExTaskType.Tableau.GetDescriptionAttribute(),
      Tenants = new List<int> { 0 }, 
      CompanyID = CustomerID,
      FormatArgs = new[] { ExTaskType.Tableau.GetDescriptionAttribute() }
    });
    return Task.CompletedTask;
  }

  public Task StopAsync(CancellationToken cancellation = default)
  {
    logger.LogInformation(Helpers.GetFullName(this));
    module?.Stop();
    // The stop event matches the start event except for its Stop value.
    TasksHolder.SendEvent(new HardwareEventMessage
    {
      ObjectTypeID = ObjectType.SoftwareConfiguration, 
      ObjectID = 0, 
      Time = DateTime.Now, 
      StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.Stop),
      ObjectName = ExTaskType.Tableau.GetDescriptionAttribute(),
      Tenants = new List<int> { 0 }, 
      CompanyID = CustomerID,
      FormatArgs = new[] { ExTaskType.Tableau.GetDescriptionAttribute() }
    });
    return Task.CompletedTask;
  }
}
