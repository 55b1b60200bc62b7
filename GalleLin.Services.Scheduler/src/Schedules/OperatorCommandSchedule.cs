/*
 * Sends a batch of operator command messages through the controller manager inside a fresh DI
 * scope, then calls PostExecute with that scope. The Commands list starts empty and, since its
 * getter is public, it can be filled before ExecuteAsync runs.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.Scheduler.Schedules
{
  public class OperatorCommandSchedule : BaseSchedule
  {
    public List<CommandMessage> Commands { get; private set; }

    public OperatorCommandSchedule(ILoggerAdapter logger, IServiceScopeFactory factory, string DatabaseName)
    {
      this.logger = logger;
      this.factory = factory;
      this.DatabaseName = DatabaseName;
      Commands = new List<CommandMessage>();
      TaskType = ScheduleTaskType.OperatorCommand;
    }

    public override async Task ExecuteAsync(CancellationToken token = default(CancellationToken))
    {
      try
      {
        logger.LogInformation("OperatorCommandSchedule Started. Commands: " + Commands.ToJson());
        using (IServiceScope scope = factory.CreateScope())
        {
          var controllerManager = scope.ServiceProvider.GetService<IControllerManager>();
          // The whole list goes out as one array in a single call. An empty list passes an empty
          // array.
          await controllerManager.SendCommandMessage(Commands.ToArray()).ConfigureAwait(false);
          // PostExecute runs only if sending succeeded, and it runs before the scope is disposed.
          PostExecute(scope);
        }
      }
      catch (Exception ex)
      {
        logger.LogError(ex, $"OperatorCommandSchedule. Commands: " + Commands.ToJson());
      }
      finally
      {
        logger.LogInformation("OperatorCommandSchedule Finished. Commands: " + Commands.ToJson());
      }
    }
  }
}
