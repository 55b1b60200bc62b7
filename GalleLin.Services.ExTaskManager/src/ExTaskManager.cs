/*
 * Routes a server component's company lifecycle calls, task commands, hardware commands and events
 * to the shared singleton ExTasksHolder.Instance, which holds the per-company task list and the
 * receive queues. The constructor initialises the injected holder; every other member reaches the
 * holder only through the static Instance. Task commands go to the IExTask of the matching entry.
 * Restart, stop and start commands are acted on at once, and only while the holder is Initialized.
 * All other commands and events are queued for the holder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Collections;
using System.Runtime.Loader;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Common;
using GalleLin.Common.Interfaces;

namespace GalleLin.Services.ExTaskManager
{
	/// <summary>
	/// Describes one loaded task for a company. The WeakReference to its load context means holding
	/// this record does not by itself keep that context alive.
	/// </summary>
	public class CompanyExTaskInfo
	{
		public CompanyExTaskInfo(int CompanyID,ExTaskType TaskType,WeakReference LoadContext,IExTask Interface,string DataBaseName)
		{
			this.CompanyID = CompanyID;
			this.TaskType = TaskType;
			this.LoadContext = LoadContext;
			this.Interface = Interface;
			this.DataBaseName = DataBaseName;
		}
		public int CompanyID { get; set; }
		public ExTaskType TaskType { get; set; }
		public System.WeakReference LoadContext { get; set; }
		public IExTask Interface { get; set; }
		public string DataBaseName { get; set; }
	}


	public class ExTaskManager : IExTaskManagerServer
	{

		private readonly ILoggerAdapter<ExTaskManager> logger;

		public ExTaskManager(ILoggerAdapter<ExTaskManager> logger, IExTasksHolderImpl exTasksHolder)
		{
			this.logger = logger;

			exTasksHolder.Init();
		}


		#region IExTaskManagerServer 


		public Task CompanyAdded(int CompanyID)
		{
			// If Instance is null, adding a company completes without doing anything.
			return ExTasksHolder.Instance?.InitCustomer(CompanyID) ?? Task.CompletedTask;
		}

		/// <summary>
		/// все задачи для экземпляра компании будут остановвлены
		/// </summary>
		public async Task CompanyDeleted(int CompanyID)
		{
			try
			{
				await (ExTasksHolder.Instance
						?.StopCustomer(CompanyID) ?? Task.CompletedTask);
			}
			catch (Exception e)
			{
				logger.LogError(e, "ExTask Manager CompanyDeleted command failed");
			}
		}

		public Task<string> ExecuteExTaskCommandAsync(ExTaskCommand command)
		{
			CompanyExTaskInfo exTaskInfo = null;

			// A snapshot of the holder's list, taken under the lock the holder adds and removes under.
			exTaskInfo = ExTasksHolder.Instance.SnapshotExTasks().FirstOrDefault(item => command.CompanyID == item.CompanyID && command.ExTaskType == item.TaskType);

			if (exTaskInfo != null)
				return exTaskInfo.Interface.ExecuteExTaskCommand(command);

			// This is thrown synchronously before any task exists, so the caller sees it at the
			// call rather than when awaiting.
			throw new ExecutionException("ExTask not found", true);
		}

		#endregion IExTaskManagerServer 


		#region IVersions, IStartStop, IHardwareEventMessage


		public Task<ComponentVersion> GetVersion()
		{
			return Task.FromResult(new ComponentVersion(ComponentCategories.SERVICE)
			{
				ProductName = GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXExTaskManager].DisplayName,
				ProductVersion = Assembly.GetExecutingAssembly().GetName().Version
			});
		}

		public Task<IList<ComponentVersion>> GetVersions(int CompanyID)
		{
			IList<ComponentVersion> versions = new List<ComponentVersion>();
			versions.Add(new ComponentVersion(ComponentCategories.SERVICE)
			{
				Category = ComponentCategories.SERVICE,
				ProductName = GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXExTaskManager].DisplayName,
				ProductVersion = Assembly.GetAssembly(GetType()).GetName().Version
			});

			// Each of the company's tasks is blocked on through .Result. A version is added only
			// if its ProductName is not yet listed, so two tasks reporting the same name give one
			// entry.
			foreach (var exTask in ExTasksHolder.Instance.SnapshotExTasks().Where(x => x.CompanyID == CompanyID).AsParallel())
			{
				var version = exTask.Interface.GetVersion().Result;

				if (!versions.Any(x => x.ProductName == version.ProductName))
					versions.Add(version);
			}

			return Task.FromResult(versions);
		}

		public Task SendCommandMessage(CommandMessage[] commands)
		{
			// специальная обработка
			bool procrssed = false;
			var list = new List<CommandMessage>(commands);
			// The loop walks backwards so that RemoveAt(i) does not shift items still to be
			// visited. For example, [Restart, X, Stop] becomes [X] after i=2 and i=0 are removed.
			for (var i = list.Count - 1; i >= 0; i--)
			{
				if (list[i].CommandID == HardwareCommands.ExtTasksRestart || list[i].CommandID == HardwareCommands.ExtTasksStop || list[i].CommandID == HardwareCommands.ExtTasksStart)
				{
					procrssed = true;
					ExTaskType[] exTasks = null;
					try
					{
						// If the parameter is missing or is not an ExTaskType array, an empty
						// array is passed on instead.
						exTasks = ((ExTaskType[])list[i].AdditionalParameters[CommandMessage.AdditionalParametersEnum.ExTaskTypeArray]).ToArray();
					}
					catch
					{
						exTasks = new ExTaskType[0];
					}
					var command = list[i];
					if (command.CommandID == HardwareCommands.ExtTasksRestart)
						CustomerReInit(command.CompanyID, exTasks, command);
					else if (command.CommandID == HardwareCommands.ExtTasksStop)
						CustomerCommunicatorStop(command.CompanyID, exTasks, command);
					else if (command.CommandID == HardwareCommands.ExtTasksStart)
						CustomerCommunicatorStart(command.CompanyID, exTasks, command);
					list.RemoveAt(i);
				}
			}

			// When every command was handled here, nothing is queued. When none was, the original
			// array is queued unchanged.
			if (procrssed)
			{
				if (list.Count == 0)
					return Task.CompletedTask;
				commands = list.ToArray();
			}

			// кладем в очередь на обработку
			ExTasksHolder.Instance.ReceiveCommandQueue.Enqueue(commands);

			return Task.CompletedTask;
		}


		public Task Start()
		{
			return Task.CompletedTask;
		}

		public Task Stop()
		{
			// остановим все задачи
			ExTasksHolder.Instance?.StopCustomer();
			return Task.CompletedTask;
		}

		private Task CustomerReInit(int CompanyID, ExTaskType[] exTasks, CommandMessage command)
		{
			// Only the Initialized check runs under the lock on the holder; the call to the holder
			// is made after the lock is released.
			lock (ExTasksHolder.Instance)
				if (!ExTasksHolder.Instance.Initialized)
					return Task.CompletedTask;
			return ExTasksHolder.Instance.CustomerReInit(CompanyID, exTasks, command);
		}

		private Task CustomerCommunicatorStart(int CompanyID, ExTaskType[] exTasks, CommandMessage command)
		{
			// Start is passed on only while the holder is initialised, as with the reinit and stop
			// checks.
			lock (ExTasksHolder.Instance)
				if (!ExTasksHolder.Instance.Initialized)
					return Task.CompletedTask;
			return ExTasksHolder.Instance.InitCustomer(CompanyID, exTasks, command);
		}

		private Task CustomerCommunicatorStop(int CompanyID, ExTaskType[] exTasks, CommandMessage command)
		{
			lock (ExTasksHolder.Instance)
				if (!ExTasksHolder.Instance.Initialized)
					return Task.CompletedTask;
			return ExTasksHolder.Instance.StopCustomer(CompanyID, exTasks, command);
		}

		public Task Send(HardwareEventMessage Message)
		{
			// Each event is queued on its own as a one-element array.
			ExTasksHolder.Instance.ReceiveEventQueue.Enqueue(new[] { Message });
			return Task.CompletedTask;
		}



		#endregion IVersions, IStartStop, IHardwareEventMessage


		#region ITelegramMessage

		public Task<LastAlarmEvent> WaitMessage(int CustomerID, int EventID, int AlarmHistoryID, TimeSpan timeout)
		{
			// Waiting always completes at once with the default value.
			return Task.FromResult(default(LastAlarmEvent));
		}

		public Task CancelWaitMessage(int CustomerID)
		{
			return Task.CompletedTask;
		}

		#endregion ITelegramMessage

	}
}
