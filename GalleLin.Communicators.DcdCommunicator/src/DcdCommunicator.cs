/*
 * Runs the DCD communicator. StartAsync loads settings, logging, license limits and lookup maps,
 * then builds and starts controllers and channels from the database. SendCommandMessageAsync runs
 * command batches one at a time through a queue, and SendCommandMessage sends each command to one
 * controller or to every enabled one. License counters in concurrent dictionaries decide whether
 * boards and links are disabled, and StopAsync tears everything down and clears the static
 * Instance.
 */
namespace GalleLin.Communicators.DcdCommunicator
{
    using Microsoft.Data.SqlClient;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using GalleLin.Common;
    using GalleLin.Communicators.DcdCommunicator.AutoConfig;
    using GalleLin.Communicators.DcdCommunicator.Driver;
    using GalleLin.DataProvider.Models;
    using GalleLin.ServerCommon;
    using GalleLin.ServerCommon.Interfaces;
    using GalleLin.ServerCommon.Services;
    using static GalleLin.Common.CommandMessage;
    using DCDDriver = GalleLin.Communicators.DcdCommunicator.Driver.ChannelObject.ConnectionModeType;

    public class DcdCommunicator : ICommunicator, IVersion
    {
		public Queue<CommandMessage[]> commandQueue = new Queue<CommandMessage[]>();
		private SemaphoreSlim locker = new SemaphoreSlim(1);
		private ILogger logger;
		private ILicense license;
		/// <summary>
		/// Started in StartAsync and stopped in StopAsync.
		/// </summary>
		private RefrechControllerJob refreshJob = new RefrechControllerJob();
		/// <summary>
		/// Keys are site object IDs reported as running in distributor mode.
		/// </summary>
		private ConcurrentDictionary<int, bool> controllerNETDcd2Support = new ConcurrentDictionary<int, bool>();
		/// <summary>
		/// Value true means the board is over the distributor license limit and is treated as
		/// disabled.
		/// </summary>
		private ConcurrentDictionary<Tuple<int, ObjectType>, bool> boarNETDcd2Support = new ConcurrentDictionary<Tuple<int, ObjectType>, bool>();
		/// <summary>
		/// Per controller ID, the number of mesh links counted against it; the dictionary's size is
		/// how many controllers use an SCU slot.
		/// </summary>
		private ConcurrentDictionary<int, int> scuLinkCollection = new ConcurrentDictionary<int, int>();
		private ConcurrentDictionary<Tuple<int, ObjectType>, bool> dcdLinkCollection = new ConcurrentDictionary<Tuple<int, ObjectType>, bool>();
		private ParkingCard _ParkingCard;
		private IModulesHolder communicatorHolder;
		private int maxNETDcd2Boards;
		private int maxDcdLinks;
		private int maxScuLinks;
		private bool dashboardEnabled;

		public async Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default)
		{
			bool isFirst;
			lock (commandQueue)
			{
				// The caller that finds the queue empty becomes the only drainer; later callers
				// just enqueue and return while it runs.
				isFirst = commandQueue.Count == 0 || firstStart;
				firstStart = false;
				commandQueue.Enqueue(commands);
			}
			if (!isFirst)
			{
				return;
			}
			if (Instance == null)
			{
				logger.LogError("DcdCommunicator is not initialized {0}", string.Join("\n", from c in commands select c.ToString()));
				lock (commandQueue)
				{
					// The batch stays queued; setting firstStart lets the next caller drain even
					// though the queue is not empty.
					firstStart = true;
				}
				return;
			}
			// The batch is dequeued only after it is processed, so Count stays above zero and no
			// second drainer starts. E.g. A enqueues (count 1) and drains; B enqueues (count 2)
			// and returns; A dequeues (count 1) and loops to B's batch.
			while (true)
			{
				lock (commandQueue)
				{
					commands = commandQueue.Peek();
				}
				var isNext = false;
				foreach (var cmnd in commands)
				{
					try
					{
						logger.LogInformation("Process command {0}", cmnd);

						if (isNext)
						{
							// Every command after the first in a batch gets its CardID parameter
							// overwritten with this marker.
							cmnd.AdditionalParameters[AdditionalParametersEnum.CardID] = "FixID";
						}
						isNext = true;

						await SendCommandMessage(new CommandMessageID(cmnd)).ConfigureAwait(false);
					}
					catch (Exception ex)
					{
						// Errors are logged per command, so the rest of the batch and later
						// batches still run.
						logger.LogError(ex, "DcdCommunicator.SendCommandMessage() unhandled exception. Command {0}", cmnd);
					}
				}
				lock (commandQueue)
				{
					commandQueue.Dequeue();
					if (commandQueue.Count == 0)
					{
						break;
					}
				}
			}
		}

		public async Task StartAsync(int customerID, string databaseName, IServiceCollection serviceCollection, IModulesHolder communicatorHolder, CancellationToken cancellation = default)
		{
			try
			{
				var configuration = new ConfigurationBuilder()
				.SetBasePath(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location))
				.AddJsonFile("DcdCommunicatorSettings.json", optional: true, reloadOnChange: true)
				.Build();

				// Registrations must be added before the provider is built below, or the
				// GetRequiredService calls fail.
				serviceCollection.AddCommunicator();

				DCDSettings.Default.Configuration = configuration;
				DCDSettings.Default.ServiceProvider = serviceCollection.BuildServiceProvider();
				DCDSettings.Default.DatabaseName = databaseName;

				var loggerConfiguration = new Serilog.LoggerConfiguration();
				var confogFileWarning = ConfigureLogFilesHelper.ConfigureLogFiles(loggerConfiguration, configuration, customerID);
				Serilog.Log.Logger = loggerConfiguration.CreateLogger();
				if (!string.IsNullOrEmpty(confogFileWarning))
				{
					Serilog.Log.Logger.Error(confogFileWarning);
				}

				logger = DCDSettings.Default.ServiceProvider.GetRequiredService<ILogger<DcdCommunicator>>();
				license = DCDSettings.Default.ServiceProvider.GetRequiredService<ILicense>();
				var licence = license.GetLicense(customerID);
				// A feature missing from the license leaves its limit at zero.
				licence.LicenseFeatureLevel.TryGetValue(LicenseFeature.DistributorCount, out this.maxNETDcd2Boards);
				licence.LicenseFeatureLevel.TryGetValue(LicenseFeature.ScuCount, out this.maxScuLinks);
				licence.LicenseFeatureLevel.TryGetValue(LicenseFeature.DCDLinkCount, out this.maxDcdLinks);
				licence.OptionalFeatures.TryGetValue(OptionalFeatures.DcdDashboard, out this.dashboardEnabled);
				licence.OptionalFeatures.TryGetValue(OptionalFeatures.DcdNewDownload, out var optNewDownload);
				DCDSettings.Default.EnableNewCardholderDownload = optNewDownload;
				// Instance is set before the maps and controllers are built, because code run from
				// here reads DcdCommunicator.Instance.
				Instance = this;
				CustomerID = customerID;
				SqlAccess = DCDSettings.Default.ServiceProvider.GetRequiredService<DCDMillenniumNet>();
				SqlAccess.ChangeDatabase(databaseName);
				this.communicatorHolder = communicatorHolder;
				DeviceMap = new DeviceMapObject();
				await DeviceMap.Refresh(System.DateTime.Now.Date).ConfigureAwait(false);
				TimePeriodManager = new TimePeriodManager(SqlAccess);
				await TimePeriodManager.Init().ConfigureAwait(false);
				CardFormatMap = new CardFormatMap(SqlAccess);
				await CardFormatMap.Init().ConfigureAwait(false);
				this._ParkingCard = DCDSettings.Default.ServiceProvider.GetRequiredService<ParkingCard>();
				// Blocks on the initial parking card load.
				this._ParkingCard.Load(0).Wait();

				await refreshOwnerID().ConfigureAwait(false);
				// Owner comes first, then all sites (0 means no site filter).
				await refreshControllers(0).ConfigureAwait(false);

				// Starts every configured controller concurrently and waits for all of them.
				await Task.WhenAll(ControllerObject.ControllerFactory.GetControllerList().Select(item => item.Start()).ToArray()).ConfigureAwait(false);

				refreshJob.Start();

				logger.LogInformation("DcdCommunicator V{0} started.", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "DcdCommunicator.Start() unhandled exception");
				// A failed start clears Instance, so queued commands are not processed until a
				// later start succeeds.
				Instance = null;
			}
		}

		public async Task StopAsync(CancellationToken cancellation = default)
		{
			refreshJob.Stop();
			ControllerObject.ControllerFactory.RemoveAll();
			ChannelObject.ChannelFactory.RemoveAll();
			if (SqlAccess != null)
			{
				await SqlAccess.ObjectStatus_DcdUpdateAsync(null, EventStateIDs.ControllerIPOK, EventStateIDs.ControllerNotFound, EventStateIDs.NotAllUsersLoaded, EventStateIDs.DatabaseError, cancellation).ConfigureAwait(false);
				SqlAccess.Close();
			}
			Instance = null;
			// Resets the queue flag so the first command after a restart drains the queue.
			firstStart = true;
			logger.LogInformation("DcdCommunicator V{0} stopped.", Assembly.GetExecutingAssembly().GetName().Version);
		}

		public Task<ComponentVersion> GetVersion()
		{
			return Task.FromResult(
				new ComponentVersion(ComponentCategories.Communicators)
				{
					ProductName = ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetAssembly(this.GetType()), typeof(AssemblyTitleAttribute))).Title,
					ProductVersion = Assembly.GetAssembly(this.GetType()).GetName().Version
				});
		}

		public void SendEvent(HardwareEventMessage eventMessage)
		{
			if (eventMessage.StateValueID == null)
			{
				System.Diagnostics.Trace.WriteLine("Null State Value");
			}
			eventMessage.CompanyID = CustomerID;
			eventMessage.HardwareTypeID = HardwareType.DCD;
			// The time is appended before truncation, so a long text can lose it.
			if ((DCDSettings.Default.LogDetail & LogDetailEnum.Time) != 0)
			{
				if (string.IsNullOrEmpty(eventMessage.AdditionalInfo))
				{
					eventMessage.AdditionalInfo = System.DateTime.Now.ToString("HH:mm:ss");
				}
				else
				{
					eventMessage.AdditionalInfo += " " + System.DateTime.Now.ToString("HH:mm:ss");
				}
			}

			var eventText = eventMessage.AdditionalInfo;
			// Caps the text at 500 characters: with the 9-character marker, a 700-character text
			// keeps its first 491 characters plus the marker.
			if (eventText != null && eventText.Length > 500)
			{
				string cutMessage = "...\n<Cut>";
				int pos = 500 - cutMessage.Length;
				eventMessage.AdditionalInfo = eventText.Remove(pos) + cutMessage;
			}
			try
			{
				communicatorHolder.SendEvent(eventMessage);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "SendEvent unhandled expeption {0}", eventMessage);
			}
		}

		public static DcdCommunicator Instance { get; private set; }
		public int CustomerID { get; private set; }
		public string OwnerID { get; private set; }
		public DCDMillenniumNet SqlAccess { get; private set; }
		internal DeviceMapObject DeviceMap { get; private set; }
		internal TimePeriodManager TimePeriodManager { get; private set; }
		internal CardFormatMap CardFormatMap { get; private set; }

		private async Task SendCommandMessage(CommandMessageID cmnd)
		{
			var hardwareCommand = false;
			switch (cmnd.ObjectType)
			{
				case ObjectType.DCDSite:
				case ObjectType.Board:
				case ObjectType.DCDDoor:
				case ObjectType.DCDRcd:
				case ObjectType.Input:
				case ObjectType.Output:
				case ObjectType.Relay:
				case ObjectType.DCDElevator:
				case ObjectType.DcdLink:
					hardwareCommand = true;
					break;
				case ObjectType.Parking:
					{
						// An object ID of 0 reloads parking cards without recording affected
						// cardholders on the command.
						if (cmnd.ObjectID == 0)
						{
							await _ParkingCard.Load(cmnd.ID);
						}
						else
						{
							cmnd.AffectedCardholders = await _ParkingCard.Load(cmnd.ID);
						}
					}
					break;
			}
			cmnd.AdditionalParameters.TryGetValue(AdditionalParametersEnum.ControllerID, out var paramControllerID);
			if (hardwareCommand)
			{ // Check is device exists
				switch(cmnd.CommandID)
				{
					case HardwareCommands.DownloadSelected:
					case HardwareCommands.BlockSelected:
					case HardwareCommands.UnknownControllerSelected:
						// Without an explicit controller, the device map is reloaded for the
						// command's time so the lookup below can find newly added devices.
						if (paramControllerID == null)
						{
							await DeviceMap.Refresh(cmnd.Time);
						}
						break;
				}
			}

			switch(cmnd.ObjectType)
			{
				case ObjectType.DCDSite:
					// AutoConfig gets site commands first; if it handles one, nothing else runs.
					if (AutoConfig.AutoConfig.Instance.SendCommandMessage(cmnd))
					{
						return;
					}
					// Commands below OSPageAccepted without the Unknown_12 parameter reload the
					// owner and that site's controllers; DownloadSelected ends after this reload.
					if (cmnd.CommandID < HardwareCommands.OSPageAccepted &&
						!cmnd.AdditionalParameters.ContainsKey(AdditionalParametersEnum.Unknown_12))
					{// Force Refresh
						await this.refreshOwnerID();
						await this.refreshControllers(cmnd.ObjectID);
						if (cmnd.CommandID == HardwareCommands.DownloadSelected)
						{
							return;
						}
					}
					break;
				case ObjectType.Daylight:
				case ObjectType.TimePeriod:
					// Shared period and card-format caches are reloaded only for commands not
					// aimed at a single controller.
					if (paramControllerID == null)
					{
						await TimePeriodManager.Init();
					}
					break;
				case ObjectType.CardFormat:
					if (paramControllerID == null)
					{
						await this.CardFormatMap.Init();
					}
					break;
			}

			// Routing order: explicit ControllerID parameter, then a device-map lookup, else
			// broadcast; a hardware object that maps to no controller is dropped.
			var controllerID = 0;
			if (paramControllerID != null)
			{
				controllerID = (int)paramControllerID;
			}
			else if (cmnd.ObjectID > 0)
			{
				controllerID = DeviceMap.GetControllerIdByObjectId(cmnd.ObjectID, cmnd.ObjectType);

				if ( controllerID == 0 & hardwareCommand)
				{
					return;
				}
			}
			if (controllerID != 0)
			{
				ControllerObject controller = ControllerObject.ControllerFactory.FindController(controllerID);
				if (controller != null)
				{
					// Not awaited; the command is handed off and this method returns.
					controller.SendCommandMessage(cmnd);
				}
			}
			else
			{
				SendAllCommandMessage(cmnd);
			}
		}

		private void SendAllCommandMessage(CommandMessageID cmnd)
		{
			// Only enabled controllers get the command, and the returned tasks are not awaited.
			ControllerObject.ControllerFactory.GetControllerList().FindAll(item => item.Config.Enabled).ForEach(controller =>
				controller.SendCommandMessage(cmnd).ConfigureAwait(false));
		}

		private async Task refreshControllers(int objectID)
		{
			// The query runs before the semaphore, and a nonzero ID limits it to one site.
			var dataSet = await SqlAccess.DCDSites_GetListAsync(objectID != 0 ? objectID : (int?)null);
			try
			{
				// The semaphore makes concurrent refreshes take turns, so one reload's marking and
				// removal cannot interleave with another's.
				await locker.WaitAsync();
				if (objectID == 0)
				{
					ControllerObject.ControllerFactory.MarkAllAsUnused();
				}
				else
				{
					ControllerObject.ControllerFactory.GetController(objectID).Mode = ControllerObject.CreateModeEnum.Unused;
				}

				await Task.WhenAll(dataSet.Select(
					async dataRow =>
					{
						int id = dataRow.ID;
						ControllerObject controller = ControllerObject.ControllerFactory.GetController(id);
						await controller.SetConfigure(dataRow);

						if (controller.Config.Enabled)
						{
							// Controller-to-host channels are keyed by controller address,
							// host-to-controller ones by IP address.
							var drv = controller.Config.ControllerToHost ? DCDDriver.TcpControllerToTost : DCDDriver.TcpHostToController;
							var channelID = controller.Config.ControllerToHost ? controller.Config.Address.ToString() : controller.Config.IpAddress;

							var channel = ChannelObject.ChannelFactory.GetChannel(controller,
								channelID, controller.Config.IpPort, drv);
							channel.ChannelID = controller.Config.Address.ToString();
							// A changed encryption key restarts the channel so the new key takes
							// effect.
							if (channel.Password != controller.Config.EncryptionKey)
							{
								channel.Password = controller.Config.EncryptionKey;
								await channel.Stop();
								channel.Start();
							}
							controller.controllerChannell.Channel = channel;
						}
					}));
				// Runs after every row is configured, so it acts on the Unused marks left after
				// the rows were processed; devices left without a site are then updated in the
				// device map.
				ControllerObject.ControllerFactory.RemoveUnused();
				await Task.WhenAll(DeviceMap.GetRemovedDeviceList(0, ObjectType.DCDSite).Select(item =>
						DeviceMap.Update(item.ObjectID, item.ObjectTypeID)));
			}
			finally
			{
				locker.Release();
			}
		}

		private async Task refreshOwnerID()
		{
			// Reset first, so a missing owner option leaves an empty owner ID.
			OwnerID = "";
			var owner = (await SqlAccess.CustomerOptions_GetListAsync(CustomerOption.OwnerName)).FirstOrDefault();
			if (owner != null)
			{
				OwnerID = owner.Value;
			}
		}

		internal void SetNETDcd2Support(int controllerID, int objectID, ObjectType typeID, RETURNEDDEVICESTATUS.DistributorMode bDistributorMode)
		{
			if (typeID == ObjectType.DCDSite)
			{
				if (bDistributorMode == RETURNEDDEVICESTATUS.DistributorMode.Distributor)
				{
					this.controllerNETDcd2Support.TryAdd(objectID, true);
				}
				else
				{
					this.controllerNETDcd2Support.TryRemove(objectID, out var v);
				}
				return;
			}
			var boardKey = Tuple.Create(objectID, typeID);
			// A board on a controller known to be a distributor counts as a distributor even if it
			// reports otherwise.
			if (typeID == ObjectType.Board && this.controllerNETDcd2Support.ContainsKey(controllerID))
			{
				bDistributorMode = RETURNEDDEVICESTATUS.DistributorMode.Distributor;
			}
			if (bDistributorMode == RETURNEDDEVICESTATUS.DistributorMode.Distributor)
			{
				// The flag is fixed at first add: with a limit of 2, the third board sees Count 2
				// and is stored as disabled; TryAdd never changes an existing entry.
				boarNETDcd2Support.TryAdd(boardKey, this.boarNETDcd2Support.Count >= this.maxNETDcd2Boards);
			}
			else
			{
				boarNETDcd2Support.TryRemove(boardKey, out var v);
			}
		}

		internal bool IsDisableNETDcd2Support(int objectID, ObjectType typeID)
		{
			// Throws first if the object is a disabled link.
			CheckDcdLinkLicense(objectID, typeID);

			Tuple<int, ObjectType> key = Tuple.Create(objectID, typeID);
			boarNETDcd2Support.TryGetValue(key, out var ret);
			return ret;
		}

		internal void SetDcdLinkUsed(int controllerID, int objectID, ObjectType typeID, bool meshSupport)
		{
			Tuple<int, ObjectType> key = Tuple.Create(objectID, typeID);
			if (meshSupport)
			{
				if (!dcdLinkCollection.ContainsKey(key))
				{
					this.scuLinkCollection.TryGetValue(controllerID, out var scuCount);
					// A controller with no counted links needs a new SCU slot. E.g. with
					// maxScuLinks 1 and controller 5 already holding a link, controller 7's first
					// link is stored as disabled and not counted.
					if (scuCount == 0 && scuLinkCollection.Count >= this.maxScuLinks)
					{
						dcdLinkCollection.TryAdd(key, true);
						return;
					}
					this.scuLinkCollection[controllerID] = scuCount + 1;

					// Disabled once the number of known links has reached the DCD link limit.
					dcdLinkCollection.TryAdd(key, this.dcdLinkCollection.Count >= this.maxDcdLinks);
				}
			}
			else
			{
				if (dcdLinkCollection.TryRemove(key, out var val))
				{
					this.scuLinkCollection.TryGetValue(controllerID, out var scuCount);
					if (scuCount > 0)
					{
						// Dropping the last link frees the controller's SCU slot by removing its
						// entry.
						if (scuCount == 1)
						{
							this.scuLinkCollection.TryRemove(controllerID, out var val2);
						}
						else
						{
							this.scuLinkCollection[controllerID] = scuCount - 1;
						}
					}
				}
			}
		}

		internal bool IsDisabledDcdLink(int objectID, ObjectType typeID)
		{
			Tuple<int, ObjectType> key = Tuple.Create(objectID, typeID);
			// Unknown links read as not disabled.
			this.dcdLinkCollection.TryGetValue(key, out var ret);
			return ret;
		}

		internal void CheckDcdLinkLicense(int objectID, ObjectType typeID)
		{
			if (IsDisabledDcdLink(objectID, typeID))
			{
				throw new DCDObjectException("Scu/Dcd Link Livence Violation");
			}
		}

		internal bool IsDashboardEnabled { get { return this.dashboardEnabled; } }

		public DateTime AllSuccessDownloadTime
		{
			get
			{
				var arr = ControllerObject.ControllerFactory.GetControllerList().Where(c => c.Config.Enabled);
				if (!arr.Any())
				{
					return DateTime.MinValue;
				}
				// Earliest successful card download among enabled controllers; MinValue when none
				// are enabled.
				return arr.Min(c => c.GetSuccessCardDownloadTime(true));
			}
		}
		/// <summary>
		/// Starts true so the very first command drains the queue.
		/// </summary>
		private bool firstStart = true;
	}
}
