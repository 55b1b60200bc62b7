/*
 * Runs the Intercom2N extended task. StartAsync builds a private service provider from the
 * supplied collection and copies settings from Intercom2N.json into the singleton
 * Intercom2NProxyServerConfig. Only then does it resolve and start the module and report a
 * "started" software event through TasksHolder. StopAsync stops the module and reports an "ended"
 * event. Task commands and incoming hardware events are handed to the module, while command
 * messages are only logged. Until StartAsync has resolved the module, ExecuteExTaskCommand returns
 * an empty string and events are dropped.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System.Reflection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ExTasks.Intercom2N.Services;

namespace GalleLin.ExTasks.Intercom2N
{
	public class ExTask : IExTask, IVersion
	{
		private IServiceProvider serviceProvider = null;
		private ILoggerAdapter<ExTask>? logger;
		private IExTaskModule exModule = null;
		private int CustomerID = 0;
		private IModulesHolder TasksHolder = null;

		public async Task StartAsync(int CustomerID, string DatabaseName, IServiceCollection serviceCollection, IModulesHolder TasksHolder, CancellationToken cancellation = default)
		{
			this.CustomerID = CustomerID;
			this.TasksHolder = TasksHolder;
			// GetServiceProvider adds this task's registrations to the collection and builds a new
			// provider from it; the logger comes from GetService, so it may be null and every use
			// of it is null-conditional.
			serviceProvider = serviceCollection.GetServiceProvider();
			logger = serviceProvider.GetService<ILoggerAdapter<ExTask>>();
			// The configuration is read before the module is resolved, so the module is started
			// only after the shared config instance has been filled.
			await ReadConfiguration(CustomerID);
			exModule = serviceProvider.GetRequiredService<IExTaskModule>();
			await exModule.Start(CustomerID, DatabaseName, TasksHolder);

			// The event is reported as software object 0 for tenant 0, with the task's description
			// attribute as both its name and its single format argument.
			TasksHolder.SendEvent(new HardwareEventMessage()
			{
				ObjectTypeID = ObjectType.Software,
				ObjectID = 0,
				Time = DateTime.Now,
				StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.ExtendedTaskStarted),
				ObjectName = ExTaskType.Intercom2N.GetDescriptionAttribute(),
				Tenants = new List<int>() { 0 },
				CompanyID = CustomerID,
				FormatArgs = new string[1] { ExTaskType.Intercom2N.GetDescriptionAttribute() }
			});
		}

		public Task StopAsync(CancellationToken cancellation = default)
		{
			// TasksHolder is assigned only in StartAsync, and the "ended" event below is sent
			// through it even when the module was never created.
			logger?.LogInformation(this.GetFullName("StopAsync"));
			exModule?.Stop();
			TasksHolder.SendEvent(new HardwareEventMessage()
			{
				ObjectTypeID = ObjectType.Software,
				ObjectID = 0,
				Time = DateTime.Now,
				StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.ExtendedTaskEnded),
				ObjectName = ExTaskType.Intercom2N.GetDescriptionAttribute(),
				Tenants = new List<int>() { 0 },
				CompanyID = CustomerID,
				FormatArgs = new string[1] { ExTaskType.Intercom2N.GetDescriptionAttribute() }
			});
			return Task.CompletedTask;
		}

		public async Task<string> ExecuteExTaskCommand(ExTaskCommand command)
		{
			logger?.LogInformation(this.GetFullName("ExecuteExTaskCommand") + "(" + command.ToJson() + ")");
			// A null module means StartAsync has not reached module creation, and the caller gets
			// an empty string.
			if (exModule is null)
				return string.Empty;
			return await exModule.ExecuteExTaskCommand(command).ConfigureAwait(false);
		}

		public Task<ComponentVersion> GetVersion()
		{
			logger?.LogInformation(this.GetFullName("GetVersion"));
			ComponentVersion cv = new ComponentVersion(ComponentCategories.ExTask);
			Assembly? myAssembly = Assembly.GetAssembly(this.GetType());
			// The product name comes from the assembly's AssemblyTitleAttribute and the version
			// from the assembly name.
			cv.ProductName = ((AssemblyTitleAttribute)myAssembly.GetCustomAttribute(typeof(AssemblyTitleAttribute))).Title;
			cv.ProductVersion = myAssembly.GetName().Version;
			return Task.FromResult(cv);
		}

		public Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default)
		{
			// Command messages are only logged and are not passed to the module.
			logger?.LogInformation(this.GetFullName("SendCommandMessageAsync") + " " + commands.ToJson());
			return Task.CompletedTask;
		}

		public Task SendEventMessageAsync(HardwareEventMessage[] commands, CancellationToken cancellation = default)
		{
			logger?.LogInformation(this.GetFullName("SendEventMessageAsync") + " " + commands.ToJson());
			// Each event is forwarded one by one; before the module exists the loop does nothing.
			foreach (HardwareEventMessage? command in commands)
				exModule?.ProcessEventMessage(command);
			return Task.CompletedTask;
		}

		/// <summary>
		/// Copies file settings into the injected singleton rather than replacing it. CompanyID is
		/// set even when the file is missing or empty. Any exception is logged and swallowed, so
		/// start-up continues with whatever values the config already has.
		/// </summary>
		private async Task ReadConfiguration(int CompanyID)
		{
			try
			{
				Intercom2NProxyServerConfig config = serviceProvider.GetRequiredService<Intercom2NProxyServerConfig>();
				config.CompanyID = CompanyID;
				string FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Intercom2N.json");
				if (!File.Exists(FilePath))
				{
					logger?.LogError(this.GetFullName("ReadConfiguration") + ". File " + FilePath + " not found.");
					return;
				}
				Intercom2NProxyServerConfig? data = JsonConvert.DeserializeObject<Intercom2NProxyServerConfig>(await File.ReadAllTextAsync(FilePath));
				if (data is null)
					return;
				// Proxy values are copied only as a complete set. For example, UseProxy true with
				// a non-empty address but port 0 leaves all three proxy fields at their previous
				// values.
				if (data.UseProxy && !string.IsNullOrEmpty(data.ProxyAddress) && data.ProxyPort > 0)
				{
					config.UseProxy = data.UseProxy;
					config.ProxyPort = data.ProxyPort;
					config.ProxyAddress = data.ProxyAddress;
				}
				// The PBX settings are copied whether or not the proxy block was accepted.
				config.PBXServer = data.PBXServer;
				config.UsePBXServer = data.UsePBXServer;
			}
			catch (Exception e)
			{
				logger?.LogError(e, this.GetFullName("ReadConfiguration"));
			}
		}
	}
}
