/*
 * Manages one Mercury SCP controller: it loads the controller's row and the global Mercury
 * settings from the database, converts times between the host and the controller's time zone, and
 * connects or disconnects the controller through the driver. Connecting creates a channel, creates
 * the SCP and attaches it; each failure undoes the earlier steps in reverse. Normal-priority
 * commands, high-priority commands and device replies each run on their own chain of Task
 * continuations, so each kind runs in submission order but independently of the other two. State
 * and the identity properties are accessed under _sync, and Online, Offline, Download and Reset
 * hold that lock for their whole run, so connect and teardown steps cannot interleave. The
 * constructor must run _Load before anything that reads Name, Scp or the settings. For a TCP
 * listener connection, a one-shot timer retries Offline then Online after a minute while the
 * controller is not Online.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using CommunicationStatus = GalleLin.Common.EventStateValue.MercuryController.CommunicationStatus;
using DownloadStatus = GalleLin.Common.EventStateValue.MercuryController.DownloadStatus;
using GalleLin.Common.Messages;
using GalleLin.Common.Mercury;
using GalleLin.Communicators.MercuryCommunicator;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MercuryCommunicator
{
    #region Controller class
    /// <summary>
    /// Controller class handles all operations related to Mercury device.
    /// </summary>
    internal sealed partial class Controller
    {
        #region "Class members"
        // Unique controller's identifier.
        private readonly short _channel		= -1;
        /// <summary>
        /// Like _channel, these start at -1 and are assigned once in the constructor; DrvState
        /// reports Offline while Channel is still -1.
        /// </summary>
        private readonly int _objectID		= -1;
        private readonly int _companyID		= -1;
        
        #endregion
        #region Properly
        public MercuryMillenniumNet SqlConn { get; private set; }
        public short		Scp					{ get; private set; }
        public string		Name				{ get; private set; }
        public string		Location			{ get; private set; }
        public short		Number				{ get; private set; }
        public ControllerType	Type			{ get; private set; }
        public Flag				bOnlineOffline	{ get; private set; }
        public bool		EnableExpirationTime	{ get; private set; }
        
        /// <summary>
        /// Backed by _status under _sync. Monitor locks are reentrant, so DrvState can read State
        /// while it already holds _sync.
        /// </summary>
        public ControllerState State
        {
            get
            {
                lock (_sync)
                {
                    return _status;
                }
            }
            private set
            {
                lock (_sync)
                {
                    _status = value;
                }
            }
        }

        public short Channel
        {
            get
            {
                lock (_sync)
                {
                    return _channel;
                }
            }
        }

        public int ID
        {
            get
            {
                lock (_sync)
                {
                    return _objectID;
                }
            }
        }

        public int Company
        {
            get
            {
                lock (_sync)
                {
                    return _companyID;
                }
            }
        }

        /// <summary>
        /// Returns Offline without calling the driver when the channel is unset or the controller
        /// is Disconnected; in every other state, including Connecting and Error, the driver's view
        /// of the channel decides.
        /// </summary>
        public DriverState DrvState
        {
            get
            {
                lock (_sync)
                {
                    if (Channel == -1 || State == ControllerState.Disconnected)
                    {
                        return DriverState.Offline;
                    }
                    else
                    {
                        return Driver.GetDriverState(Channel);
                    }
                }
            }
        }

        public ServerCommon.Interfaces.IModulesHolder Communicator
        {
            get { return _communicator; }
        }

        public short		OemCode				{ get { return _oemCode; } }
        public object		ObjectCodes			{ get; private set; }
        public int			TenantID			{ get; private set; }
        /// <summary>
        /// The zone's base offset in seconds, ignoring daylight saving; for example, a zone at
        /// UTC-5 gives -18000, and the SCP specification sends the negated value 18000 as
        /// gmt_offset.
        /// </summary>
        public int			TimeZoneOffset		{ get { return (int)_timeZoneInfo.BaseUtcOffset.TotalSeconds; } }
        #endregion
        #region Fields
        private readonly ILogger<Controller>	_logger;

        public DebugLogger				_DebugLogger;
		private readonly ServerCommon.Interfaces.IModulesHolder	_communicator;
		private readonly Tag					_RootCmndTag;
        //Queue
        public  SendingQueue				_sensQueue		= new SendingQueue(null);
        /// <summary>
        /// Each chain starts from a completed task, so the first queued continuation starts at once
        /// and each later one waits for the one before it.
        /// </summary>
        private Task						_TaskNormal		= Task.CompletedTask;
        private Task						_TaskHi			= Task.CompletedTask;
        private Task						_TaskEvent		= Task.CompletedTask;
        public  readonly Cache				_Cache;
		//Controller Communication
		private ConnectionType				_typeConnection;
        private TimeZoneInfo				_timeZoneInfo;
		private int							_tcpipPort;
		private byte						_comPort;
		private string						_tcpipAddress;
		private string						_userName;
		private string						_password;
		private Flag						_daylightFlag;
		private Dictionary<MercuryOption,string>		_settings;
		private short						_oemCode;
		//Controller communication and command
		private object								_sync				= new object();
        /// <summary>
        /// Keyed by SIO number and holding that SIO's communication status flag.
        /// </summary>
        private readonly ConcurrentDictionary<int, bool>	SioCommunicationStatus = new ConcurrentDictionary<int, bool>(); // [Sio, Status]
        /// <summary>
        /// Starts Idle, so IsBusy depends only on the sent-commands list until a controller command
        /// such as Download is started.
        /// </summary>
        private CntrlrCmndStatus					_cmndStatus			= new CntrlrCmndStatus(CntrlrCmndStatus.CmndStatus.Idle, false);
		//EventEmulating
        private ManualResetEvent					_evv				= new ManualResetEvent(true);
		//Timeout offline and reconnecting
        private object							_syncControllerCommand  = new object();
        /// <summary>
        /// Created without a due time in the constructor; Online arms it for listener connections
        /// only, and Stop disposes it and sets it to null.
        /// </summary>
        private Timer							_offlineTimer;
        //Primarily internal
        private SendedCommands					_sendedCommands;
        private ControllerState					_status;
        private Timer							_timerCommandStatus;
		#endregion
        #region Functions

        /// <summary>
        /// Timer callback. While the controller is not Online it tears the connection down and
        /// rebuilds it; for a listener connection, Online arms the timer again, so retries repeat
        /// once a minute until the controller reaches Online. Errors are logged and not rethrown,
        /// because a throw from a timer callback has no caller to catch it.
        /// </summary>
        private void OfflineTimeout(object state)
        {
            //Reconnect listener if offline.
            if (State != ControllerState.Online)
            {
                _logger.LogWarning("Reconnect Controller " + Name);
                try
                {
                    Offline();
                    Online();
                }
                catch (Exception excpt)
                {
                    _logger.LogError(excpt, "Controller.OfflineTimeout() Reconnect controller.");
                }
            }
        }

        /// <summary>
        /// Appends the command to the normal or high-priority chain, so commands of one priority
        /// run strictly in order while the two priorities run concurrently. ContinueWith runs
        /// whether the previous task succeeded or faulted, so one failing command does not block
        /// the rest of its chain.
        /// </summary>
        public void ExecuteAsyncCommand(bool isHi, CommandMessage cmd)
        {
			if (isHi == false)
			{
				_TaskNormal = _TaskNormal.ContinueWith(_ => ExecCommand(cmd), TaskContinuationOptions.LongRunning);
			}
			else
			{
				_TaskHi		= _TaskHi.ContinueWith(_ => ExecCommand(cmd), TaskContinuationOptions.LongRunning);
			}
		}

        /// <summary>
        /// Replies are chained the same way, so _ParseReplyMsg sees them one at a time in arrival
        /// order.
        /// </summary>
        public void ExecuteProcessReplyAsync(object reply)
        {
            _TaskEvent = _TaskEvent.ContinueWith(_ => _ProcessReply(reply));
            return;
        }

        // Processing of device's event
        private void _ProcessReply(object replyObj)
        {
            // The cast comes before the try, so only failures inside _ParseReplyMsg are logged
            // here; the chain still moves on, because continuations do not require the previous
            // task to succeed.
            var reply = ((SCP_REPLY)(replyObj));

            try
            {
                _logger.LogInformation("ControllerManager._ThreadReplyDoWorkProc(): get event from Communicator\r\n scp:{0}, type:{1}", reply.nSCPNumber, reply.type.ToString());
                _ParseReplyMsg(reply);
            }
            catch (Exception excpt)
            {
                _logger.LogError(excpt, "controller._ProcessReply({0},{1} ): ", ID, reply.ToString());
            }
        }



        #region Startup
        /// <summary>
        /// Construction is order dependent: _Load fills Name, Scp, Type and the settings, which
        /// SendedCommands, Cache and DebugLogger then use. The controller is connected at the end
        /// only when its database row has OnLine set and start is true; otherwise it stays
        /// Disconnected.
        /// </summary>
        public Controller(
            short	channel,
            int		objectID,
            int		companyID,
            MercuryMillenniumNet sqlConn,
            ServerCommon.Interfaces.IModulesHolder communicator,
            bool	start)
        {
            lock (_sync)
            {
                _logger			= CommunicatorSettings.Default.GetLogger<Controller>();
                _objectID		= objectID;
                _channel		= channel;
                _companyID		= companyID;
                _communicator	= communicator;
                _RootCmndTag	= new Tag(_communicator, this);
                State			= ControllerState.Disconnected;
                SqlConn			= sqlConn;

                // Throws if the database has no row for objectID, so the object is never built
                // half-loaded.
                _Load();

                _sendedCommands	= new SendedCommands() { ControllerID = ID, ControllerName = Name };
                _sendedCommands.Start();

                _Cache = new Cache(this);
                _Cache.Load();
                _DebugLogger = new DebugLogger(Scp, Name);

                // The single-argument Timer constructor leaves the timer unscheduled, so it does
                // nothing until Online calls Change.
                _offlineTimer = new Timer(OfflineTimeout);
                if (bOnlineOffline == Flag.On)
                {
                    if (start == true)
                    {
                        Online();
                    }
                }
            }
        }

        /// <summary>
        /// Runs Stop on finalization. Stop sets the timers to null after disposing them, so an
        /// earlier explicit Stop makes that part a no-op here.
        /// </summary>
        ~Controller()
        {
            Stop();
        }

        /// <summary>
        /// Reloads every connection, time-zone and option field from the database; Download calls
        /// it again to pick up edited values. Converter defaults of -1 mark a missing or
        /// unparseable ID or Address.
        /// </summary>
        private void _Load()
        {
            // An empty result leaves dto null, which becomes an InvalidOperationException.
            var dto = SqlConn.MercuryControllers_GetList(ID).FirstOrDefault();
            if (dto == null)
            {
                throw new InvalidOperationException(string.Format("Controller:{0} is not find", ID));
            }

            Scp = Converter.ToInt16(dto.ID, -1);
            Name = dto.Name;
            Location = dto.Description;
            Number = Converter.ToInt16(dto.Address, -1);
            bOnlineOffline = Converter.ToEnum<Flag>(dto.OnLine);
            Type = Converter.ToEnum<ControllerType>(dto.TypeID);

            string tzID = dto.TimeZoneID;
            // FindSystemTimeZoneById throws if the stored ID is not a zone known to the host.
            _timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(tzID);
            _daylightFlag = Converter.ToEnum<Flag>(dto.DayLightSavingEnabled);
            // With daylight saving disabled, the zone is rebuilt from its base offset and names
            // only, without adjustment rules, so every later conversion uses a fixed offset all
            // year.
            if (_daylightFlag == Flag.Off)
            {
                _timeZoneInfo = TimeZoneInfo.CreateCustomTimeZone(_timeZoneInfo.Id, _timeZoneInfo.BaseUtcOffset, _timeZoneInfo.DisplayName, _timeZoneInfo.StandardName);
            }
            //  get ip-address and ip-port
            _tcpipPort = dto.IPPort;
            _tcpipAddress = dto.IPAddress;
            if (_tcpipAddress == string.Empty)
            {
                _tcpipAddress = "0.0.0.0";
            }
            _typeConnection = Converter.ToEnum<ConnectionType>(dto.ControllerToHost);
            // For a serial connection the stored IP port holds the COM port number; _comPort keeps
            // it as a byte.
            if (_typeConnection == ConnectionType.Serial && _tcpipAddress == "0.0.0.0")
            {
                _typeConnection = ConnectionType.Serial;
                _comPort = (byte)_tcpipPort;
            }

            //  get user authority
            _userName = dto.UserName;
            _password = dto.Password;
            EnableExpirationTime = dto.EnableCardTimeExpiration;

            //  get option settings
            TenantID = dto.TenantID;
            // ToDictionary throws if two settings share a name.
            var lst = SqlConn.MercurySettings_GetList();
            _settings = lst.ToDictionary(x => x.Name, x => x.Value);
            _oemCode = 0;
            // OEM code rules: a missing, unparseable or zero setting gives 0x1400; QuantumEnable
            // parsed as 0 then forces 0. A QuantumEnable value that fails to parse defaults to 1
            // and leaves the OEM code unchanged.
            if (_settings.TryGetValue(MercuryOption.OemCode, out string value))
            {
                _oemCode = Converter.ToInt16(value, 0);
            }
            if (_oemCode == 0)
            {
                _oemCode = 0x1400;
            }
            if (_settings.TryGetValue(MercuryOption.QuantumEnable, out value))
            {
                if (Converter.ToInt16(value, 1) == 0)
                {
                    _oemCode = 0;
                }
            }
        }
        #endregion Startup
        #region Properly's checker

        /// <summary>
        /// Busy if the same hardware command is still in the sent-commands list, or if any
        /// controller-level command is in progress.
        /// </summary>
        public bool IsBusy(HardwareCommands cmd)
        {
            return _sendedCommands.IsExsist(cmd) || _cmndStatus.Status != CntrlrCmndStatus.CmndStatus.Idle;
        }

        #endregion
        #region Driver Client

        /// <summary>
        /// Brings the controller up from any state except Online or Connecting, which return at
        /// once. It leaves State at Connecting, because this method never sets Online. On failure
        /// it sends an Offline event and rethrows, and State keeps its earlier value.
        /// </summary>
        public void Online()
        {
            lock (_sync)
            {
                // Offline and any other state, such as Error after a failed teardown, are torn
                // down first so the create steps start from a clean driver state.
                switch (State)
                {
                    case ControllerState.Online:
                    case ControllerState.Connecting: return;
                    case ControllerState.Disconnected: break;
                    case ControllerState.Offline: Offline(); break;
                    default:
                        Offline();
                        _logger.LogError($"Controller.Online(): controller status is {State}");
                        break;
                }
                Event.Controller.Send(this, CommunicationStatus.ValueIDs.TransitionToOnlineStart, _communicator, DateTime.Now);

                try
                {
                    // Each later step removes what the earlier steps created, in reverse order,
                    // before throwing, so a failed Online leaves no channel or SCP behind in the
                    // driver.
                    if (_CreateChannel() == false)
                    {
                        throw new InvalidOperationException($"Create Channel {Channel} is failed. Scp {Scp}, ControllerState {State}.");
                    }

                    if (_CreateScp() == false)
                    {
                        _DeleteChannel();
                        throw new InvalidOperationException($"Create Scp {Scp} is failed. Chnnel {Channel}, ControllerState {State}.");
                    }

                    if (_AttachScp() == false)
                    {
                        _DeleteScp();
                        _DeleteChannel();
                        throw new InvalidOperationException($"Attach Scp {Scp} is failed. Channel {Channel}, ControllerState {State}.");
                    }

                    // Period 0 makes this a one-shot timer: if the device has not reached Online
                    // in 60 seconds, OfflineTimeout reconnects.
                    if (_typeConnection == ConnectionType.TcpIpListener)
                    {   // device should reconnect every minute if it has been offline afterwards.
                        _offlineTimer.Change(60000, 0);
                    }
                }
                catch
                {
                    _SuspendCommandThread();

                    Event.Controller.Send(this, CommunicationStatus.ValueIDs.Offline, _communicator, DateTime.Now);
                    throw;
                }

                // Reached only when all three steps succeed.
                State = ControllerState.Connecting;
			}
        }

        /// <summary>
        /// Does nothing when already Disconnected. If any teardown step throws, State becomes Error
        /// and the exception propagates; Online's default branch then runs Offline again on the
        /// next attempt.
        /// </summary>
        public void Offline()
        {
            lock (_sync)
            {
                if (State == ControllerState.Disconnected)
                {   // controller is already disconnected
                    return;
                }
                try
                {
                    // Teardown order is detach, then delete SCP, then delete channel. The queue is
                    // cleared only if all three succeed.
                    _DetachScp();
                    _DeleteScp();
                    _DeleteChannel();

                    // The sending queue is cleared only after detach and both deletes succeed, so
                    // queued commands survive a failed teardown.
                    State = ControllerState.Disconnected;
                    _sensQueue.Clear();
                }
                catch
                {
                    State = ControllerState.Error;
                    throw;
                }
            }
        }

        /// <summary>
        /// The offline timer is disposed first so OfflineTimeout cannot reconnect during shutdown.
        /// Errors from Offline and from closing the event and queue are logged, so the remaining
        /// cleanup still runs.
        /// </summary>
        public void Stop()
        {
            if (_offlineTimer != null)
            {
                _offlineTimer.Dispose();
                _offlineTimer = null;
            }
            try
            {
				Offline();
            }
            catch (Exception excpt)
            {
                _logger.LogError(excpt, "Controller.Stop() Turn controller offline.");
            }

            _sendedCommands?.Stop();
			if (_timerCommandStatus != null)
			{
				_timerCommandStatus.Dispose();
				_timerCommandStatus = null;
			}
            try
            {
                _evv.Close();
                _sensQueue.Close();
            }
            catch (Exception excpt)
            {
                _logger.LogError(excpt, "Controller.Stop() Stop Sending Queue.");
            }
        }

        /// <summary>
        /// Disconnects, reloads the database row and settings, and then reconnects and starts a
        /// Download controller command when the row has OnLine set. Otherwise it only reports
        /// Offline and an in-progress download with value -1. The cache is not reloaded.
        /// </summary>
        public void Download()
        {
            lock (_sync)
            {
                if (State != ControllerState.Disconnected)
                {   // detach
                    Offline();
                }
                // reload parameters from dbase
                _Load();
                {   // virtually offline. Cache has been already loaded.
                    // Forces Disconnected even when the controller was already disconnected, so
                    // Online takes its Disconnected branch and does not run Offline again.
                    State = ControllerState.Disconnected;
                }
                if (bOnlineOffline == Flag.On)
                {
                    Online();
                    _StartControllerCommand(new CntrlrCmndStatus(CntrlrCmndStatus.CmndStatus.Download, false));
                }
                else
                {
                    Event.Controller.Send(this, CommunicationStatus.ValueIDs.Offline, _communicator, DateTime.Now);
                    Event.Controller.Send(this, DownloadStatus.ValueIDs.InProgress, _communicator, DateTime.Now, -1);
                }
            }
        }

        /// <summary>
        /// Allowed only while Online; sends an SCP reset for this SCP and throws ArgumentException
        /// if the driver rejects the command.
        /// </summary>
        public void Reset()
        {
            lock (_sync)
            {
                if (State != ControllerState.Online)
                {
                    throw new InvalidOperationException(string.Format("Controller Reset is failed. Controller is offline. Channel:{0},Scp:{1}", Channel, Scp));
                }

                var cmnd = new SCP_CMND();
                cmnd.command = CommandType.SCPReset;
                cmnd.cu.reset.scp_number = this.Scp;
                if (Driver.Command(ref cmnd, Scp) == false)
                {
                    throw new ArgumentException(string.Format("Controller.reset(): controller {0} reset is failed", ID));
                }
            }
        }
        #endregion
        #region Time

        /// <summary>
        /// Converts a host-local time to the controller's zone, which has a fixed offset when
        /// daylight saving is disabled.
        /// </summary>
        public DateTime LocalTimeToControllerTime(DateTime time)
        {
            return TimeZoneInfo.ConvertTime(time, TimeZoneInfo.Local, _timeZoneInfo);
        }

        /// <summary>
        /// The argument is seconds since 1970 in controller time. The Unspecified DateTime is read
        /// as controller-zone time and converted to host time, and the result is rebuilt from ticks
        /// so its Kind is Unspecified.
        /// </summary>
        public DateTime ControllerTimeToLocalTime(int localTime)
        {
            var utcTime = new DateTime(1970, 1, 1);
            var otherTime = utcTime.AddSeconds(localTime);
            otherTime = TimeZoneInfo.ConvertTime(otherTime, _timeZoneInfo, TimeZoneInfo.Local);
            return new DateTime(otherTime.Ticks);
        }

        /// <summary>
        /// Here the seconds since 1970 are read as UTC, which ConvertTimeFromUtc accepts for an
        /// Unspecified DateTime, and the result is in controller time.
        /// </summary>
        public DateTime UtcTimeToControllerTime(int localTime)
        {
            var utcTime = new DateTime(1970, 1, 1);
            var otherTime = utcTime.AddSeconds(localTime);
            return TimeZoneInfo.ConvertTimeFromUtc(otherTime, _timeZoneInfo);
        }

        /// <summary>
        /// Unspecified times use the controller zone, Local and Utc times use the host zone; the
        /// offset is in whole minutes, for example -300 at UTC-5.
        /// </summary>
        public Int16 GetTimeOffset(DateTime time)
        {
            return (Int16)((time.Kind == DateTimeKind.Unspecified) ? _timeZoneInfo : TimeZoneInfo.Local).GetUtcOffset(time).TotalMinutes;
        }
        #endregion
		#region Create and Destroy Controller
        /// <summary>
        /// Throws when the driver rejects the detach, which sends Offline into its Error path.
        /// </summary>
        private void _DetachScp()
        {
            var dcmnd = new SCP_CMND();
            dcmnd.command = CommandType.DetachSCPFromChannel;
            dcmnd.cu.detach.nChannelId = this.Channel;
            dcmnd.cu.detach.nSCPId = this.Scp;
            if (Driver.Command(ref dcmnd, this.Scp) == false)
            {
                throw new InvalidOperationException(string.Format("Controller._DetachScp(): Detach Scp is failed. Channel:{0}, Scp:{1}.", Channel, Scp));
            }
        }

        /// <summary>
        /// Also used to roll back Online, so a throw here replaces the exception Online was about
        /// to raise.
        /// </summary>
        private void _DeleteChannel()
        {
            var channel = new SCP_CMND();
            channel.command = CommandType.enCcDeleteChannel;
            channel.cu.channel.nChannelId = this.Channel;
            if (Driver.Command(ref channel, this.Scp) == false)
            {
                throw new InvalidOperationException(string.Format("Controller._DeleteChannel(): Delete channel is failed. Channel:{0}", Channel));
            }
        }
        //  _Special Functions for time out to online/create controller without tag parent
        private void _SetDefaultDbSpecification1()
        {
            // Variant used by _CreateScp during Online: it builds the same access database
            // specification as _SetDefaultDbSpecification but sends it without a parent tag and
            // does not inspect the driver result.
            int			nCards;
            Int16		nPinDigits;
            _GetMaxCardFormatBits(out nCards, out nPinDigits);

            // Six access levels per card unless MaxAccessLevelsBeingUsed gives a parseable value.
            Int16 nAccessLevels = 6;
            if (_settings.TryGetValue(MercuryOption.MaxAccessLevelsBeingUsed, out string value))
            {
                nAccessLevels = Converter.ToInt16(value, nAccessLevels);
            }
            // Activation and deactivation dates use mode 0x01, or 0x02 when card expiration time
            // is enabled.
            Int16 nDateFlag = 0x01;
            if (EnableExpirationTime == true)
            {
                nDateFlag = 0x02;
            }
            var dbcmnd = new SCP_CMND();
            dbcmnd.command = CommandType.AccessDatabaseSpec;
            dbcmnd.cu.scp_adbs.nScpID = this.Scp;
            dbcmnd.cu.scp_adbs.nCards = nCards;
            dbcmnd.cu.scp_adbs.nAlvl = nAccessLevels;
            dbcmnd.cu.scp_adbs.nPinDigits = nPinDigits;
            dbcmnd.cu.scp_adbs.bIssueCode = 0x00;
            dbcmnd.cu.scp_adbs.bApbLocation = 1;
            dbcmnd.cu.scp_adbs.bActDate = nDateFlag;
            dbcmnd.cu.scp_adbs.bDeactDate = nDateFlag;
            dbcmnd.cu.scp_adbs.bVacationDate = 0x00;
            dbcmnd.cu.scp_adbs.bUpgradeDate = 0x00;
            dbcmnd.cu.scp_adbs.bUserLevel = 0x00;
            dbcmnd.cu.scp_adbs.bUseLimit = 0x00;
            dbcmnd.cu.scp_adbs.bSupportTimedApb = 0x01;
            dbcmnd.cu.scp_adbs.nTz = 0x00;
            dbcmnd.cu.scp_adbs.nHostResponseTimeout = 0x00;
            Driver.Command(ref dbcmnd, this.Scp);
        }

        /// <summary>
        /// Variant used by _CreateScp; unlike _SetDefaultScpSpecification it always sends 0x20
        /// SIOs, even for EP2500, and does not inspect the driver result.
        /// </summary>
        private void _SetDefaultScpSpecification1()
        {   // SCP
            var scpcmnd = new SCP_CMND();
            scpcmnd = new SCP_CMND();
            scpcmnd.command = CommandType.ScpSpecification;
            scpcmnd.cu.scp_scp.number = this.Scp;
            // EP1502 and EP2500 use port 2 for MSP1, every other type uses port 1.
            scpcmnd.cu.scp_scp.nMsp1Port = (Int16)((Type == ControllerType.EP1502 || Type == ControllerType.EP2500) ? 2 : 1);
            scpcmnd.cu.scp_scp.nTransactions = 5000;
            scpcmnd.cu.scp_scp.nSio = 0x20;
            scpcmnd.cu.scp_scp.nMp = 128;
            scpcmnd.cu.scp_scp.nCp = 512;
            scpcmnd.cu.scp_scp.nAcr = 64;
            scpcmnd.cu.scp_scp.nAlvl = 255;
            scpcmnd.cu.scp_scp.nTrgr = 128;
            scpcmnd.cu.scp_scp.nProc = 128;
            scpcmnd.cu.scp_scp.gmt_offset = -TimeZoneOffset;
            // DST table ID 100 when daylight saving is enabled, otherwise 0.
            scpcmnd.cu.scp_scp.nDstID = (_daylightFlag == Flag.On) ? (Int16)100 : (Int16)0;
            scpcmnd.cu.scp_scp.nTz = Settings.DeviceSpecification.MaxTimePeriods;
            scpcmnd.cu.scp_scp.nHol = 25;
            scpcmnd.cu.scp_scp.nMpg = 64;
            scpcmnd.cu.scp_scp.nTranLimit = 999;
            Driver.Command(ref scpcmnd, this.Scp);
        }
        //Daylight saving time
        private void _SetDaylightSpecification1()
        {   //  set the daylight saving rule of the current year
            // Sends only the current year's rule, and does not inspect the driver result;
            // _SetDaylightSpecification sends three years and throws on failure.
            var now = DateTime.Now;
            int i = now.Year;
            var dmcmnd = new SCP_CMND();
            dmcmnd.command = CommandType.DaylightSpecification;
            dmcmnd.cu.scp_dst.nScpID = this.Scp;
            dmcmnd.cu.scp_dst.nSMonth = 3;
            dmcmnd.cu.scp_dst.nSHh = 2;
            dmcmnd.cu.scp_dst.nSMm = 00;
            dmcmnd.cu.scp_dst.nSSs = 00;
            dmcmnd.cu.scp_dst.nEMonth = 11;
            dmcmnd.cu.scp_dst.nEHh = 2;
            dmcmnd.cu.scp_dst.nEMm = 00;
            dmcmnd.cu.scp_dst.nESs = 00;

            Int16 nSDay;
            // nSDay is the date of the second Sunday in March: if March 1 is a Wednesday (3), 15 -
            // 3 gives 12, and March 12 is then the second Sunday; if March 1 is a Sunday, the
            // answer is 8.
            var start = new DateTime(i, 3, 1, 0, 0, 0);
            if (start.DayOfWeek == System.DayOfWeek.Sunday)
            {
                nSDay = 0x08;
            }
            else
            {
                nSDay = (Int16)(0x0F - (Int16)start.DayOfWeek);
            }
            Int16 nEDay;
            // nEDay is the date of the first Sunday in November: if November 1 is a Wednesday (3),
            // 8 - 3 gives 5; if November 1 is a Sunday, the answer is 1.
            var end = new DateTime(i, 11, 1, 0, 0, 0);
            if (end.DayOfWeek == System.DayOfWeek.Sunday)
            {
                nEDay = 0x01;
            }
            else
            {
                nEDay = (Int16)(0x08 - (Int16)end.DayOfWeek);
            }

            dmcmnd.cu.scp_dst.nSYear = (Int16)i;
            dmcmnd.cu.scp_dst.nSDay = nSDay;
            dmcmnd.cu.scp_dst.nEYear = (Int16)i;
            dmcmnd.cu.scp_dst.nEDay = nEDay;
            Driver.Command(ref dmcmnd, this.Scp);
        }
		//  normal call
        private Tag _SetDefaultDbSpecification(Tag parentTag)
        {
			// Builds the same specification as _SetDefaultDbSpecification1, but under parentTag,
			// and throws when the driver returns no tag.
			int			nCards;
			Int16		nPinDigits;
			_GetMaxCardFormatBits(out nCards, out nPinDigits);

			Int16 nAccessLevels = 6;
			if (_settings.TryGetValue(MercuryOption.MaxAccessLevelsBeingUsed, out string value))
			{
				nAccessLevels = Converter.ToInt16(value, nAccessLevels);
			}
            Int16 nDateFlag = 0x01;
            if (EnableExpirationTime == true)
            {
                nDateFlag = 0x02;
            }
            var dbcmnd = new SCP_CMND();
            dbcmnd.command = CommandType.AccessDatabaseSpec;
            dbcmnd.cu.scp_adbs.nScpID = this.Scp;
            dbcmnd.cu.scp_adbs.nCards = nCards;
            dbcmnd.cu.scp_adbs.nAlvl = nAccessLevels;
            dbcmnd.cu.scp_adbs.nPinDigits = nPinDigits;
            dbcmnd.cu.scp_adbs.bIssueCode = 0x00;
            dbcmnd.cu.scp_adbs.bApbLocation = 1;
            dbcmnd.cu.scp_adbs.bActDate = nDateFlag;
            dbcmnd.cu.scp_adbs.bDeactDate = nDateFlag;
            dbcmnd.cu.scp_adbs.bVacationDate = 0x00;
            dbcmnd.cu.scp_adbs.bUpgradeDate = 0x00;
            dbcmnd.cu.scp_adbs.bUserLevel = 0x00;
            dbcmnd.cu.scp_adbs.bUseLimit = 0x00;
            dbcmnd.cu.scp_adbs.bSupportTimedApb = 0x01;
            dbcmnd.cu.scp_adbs.nTz = 0x00;
            dbcmnd.cu.scp_adbs.nHostResponseTimeout = 0x00;
            // The returned tag lets the caller track this command as part of the parent's command
            // tree.
            var tagcmnd = Driver.Command(ref dbcmnd, this.Scp, parentTag);
            if (tagcmnd == null)
            {
                throw new InvalidOperationException(string.Format("Controller._SetDefaultDbSpecification(): Set Access Database Specification is failed. Channel:{0}, Scp:{1}", Channel, Scp));
            }

            return tagcmnd;
        }

        /// <summary>
        /// Sends a set-time command without a parent tag and ignores the driver result.
        /// </summary>
        private void _DownloadDateTime1()
        {
            var mercuryDateTime = new SCP_CMND();
            mercuryDateTime.command = CommandType.SetTime;
            mercuryDateTime.cu.time.scp_number = this.Scp;
            Driver.Command(ref mercuryDateTime, this.Scp);
        }

        /// <summary>
        /// Tagged set-time command; it throws when the driver returns no tag.
        /// </summary>
        private Tag _DownloadDateTime(Tag parentTag)
        {
            var dtcmnd = new SCP_CMND();
            dtcmnd.command = CommandType.SetTime;
            dtcmnd.cu.time.scp_number = this.Scp;
            var tagcmnd = Driver.Command(ref dtcmnd, Scp, parentTag);
            if (tagcmnd == null)
            {
                throw new InvalidOperationException(string.Format("Controller._SetTime(): Set Time is failed. Channel:{0}, Scp:{1}", Channel, Scp));
            }
            // Tagging the command with controller ID, device type and company identifies the
            // object it belongs to.
            tagcmnd.ObjectID = ID;
            tagcmnd.DeviceType = MercuryDeviceType.Controller;
            tagcmnd.CompanyID = Company;

            return tagcmnd;
        }

        /// <summary>
        /// Derives the card capacity from the entry for this controller type and the PIN digit
        /// field from the widest card format, then adds the duress PIN mode. If no type entry
        /// matches, nCards stays 0.
        /// </summary>
        private void _GetMaxCardFormatBits(out int nCards, out Int16 nPinDigits)
        {
            nCards = 0;
            nPinDigits = 0;

            foreach(var dto in SqlConn.MercuryControllerTypes_GetList())
            {
                if(Type == Converter.ToEnum<ControllerType>(dto.ID))
                {
                    nCards = dto.MaxCardsOnController;
                    // The capacity is kept as stored when card expiration is enabled; otherwise it
                    // is rounded up to a multiple of 1000, so 2500 becomes 3000 and 3000 stays
                    // 3000.
                    if (EnableExpirationTime == true)
                    {
                        break;
                    }
                    // round up to the next thousand
                    nCards = (int)(Math.Ceiling(nCards / 1000.0) * 1000);
                    break;
                }
            }

            // nPinDigits temporarily holds the largest MaximumBits over all card formats, or 0
            // when there are none.
            foreach(var dto in SqlConn.MercuryCardFormats_GetList())
            {
                var maxBits = dto.MaximumBits;
                if (nPinDigits < maxBits)
                {
                    nPinDigits = maxBits;
                }
            }

            // nPinDigits
            // 32>>6 / 33-40>>22 / 41-48>>38 / 49-56>>54 / 57- >>70
            if (nPinDigits <= 32)
            {
                // The widest bit count maps to a fixed code: up to 32 bits gives 6, and 37 bits
                // falls through to the next branch and gives 22; no formats (0 bits) also gives 6.
                nPinDigits = 6;
            }
            else if (nPinDigits <= 40)
            {
                nPinDigits = 22;
            }
            else if (nPinDigits <= 48)
            {
                nPinDigits = 38;
            }
            else if (nPinDigits <= 56)
            {
                nPinDigits = 54;
            }
            else
            {
                nPinDigits = 70;
            } 
			// The duress mode is packed above the digit code: Add sets 0x1000 and Append sets
			// 0x2000, and the duress value is shifted into bits 8 and up; for example, Add with
			// value 3 on code 6 gives 0x1306. Any other duress type leaves the code unchanged.
			var dp = _GetDuressPin();
			if (dp.Type == DuressPin.DuressType.Add)
			{
				nPinDigits = (Int16)(nPinDigits | ((Int16)(0x1000 + (((int)dp.Value) << 8))));
			}
			else if(dp.Type == DuressPin.DuressType.Append)
			{
				nPinDigits = (Int16)(nPinDigits | ((Int16)(0x2000 + (((int)dp.Value) << 8))));
			}
        }

        /// <summary>
        /// Tagged SCP specification used under a parent tag; it throws when the driver returns no
        /// tag.
        /// </summary>
        private Tag _SetDefaultScpSpecification(Tag parentTag)
        {   // SCP
            // 0x20 SIOs (32), doubled to 64 for EP2500.
            Int16 nSio = 0x20;
            if (Type == ControllerType.EP2500)
            {
                nSio *= 2;
            }
            var scpcmnd = new SCP_CMND();
            scpcmnd = new SCP_CMND();
            scpcmnd.command = CommandType.ScpSpecification;
            scpcmnd.cu.scp_scp.number = this.Scp;
            scpcmnd.cu.scp_scp.nMsp1Port = (Int16)((Type == ControllerType.EP1502 || Type == ControllerType.EP2500) ? 2 : 1);
            scpcmnd.cu.scp_scp.nTransactions = 5000;
            scpcmnd.cu.scp_scp.nSio = nSio;
            scpcmnd.cu.scp_scp.nMp = 128;
            scpcmnd.cu.scp_scp.nCp = 512;
            scpcmnd.cu.scp_scp.nAcr = 64;
            scpcmnd.cu.scp_scp.nAlvl = 255;
            scpcmnd.cu.scp_scp.nTrgr = 128;
            scpcmnd.cu.scp_scp.nProc = 128;
            scpcmnd.cu.scp_scp.gmt_offset = -this.TimeZoneOffset;
            scpcmnd.cu.scp_scp.nDstID = (_daylightFlag == Flag.On ) ? (Int16)100 : (Int16)0;
            scpcmnd.cu.scp_scp.nTz = Settings.DeviceSpecification.MaxTimePeriods;
            scpcmnd.cu.scp_scp.nHol = 25;
            scpcmnd.cu.scp_scp.nMpg = 64;
            scpcmnd.cu.scp_scp.nTranLimit = 999;
            var tagcmnd = Driver.Command(ref scpcmnd, this.Scp, parentTag);
            if (tagcmnd == null)
            {
                throw new InvalidOperationException(string.Format("Controller._SetDefaultScpSpecification(): Set SCP configuration failed. Channel:{0}, Scp:{1}.", Channel, Scp));
            }

            return tagcmnd;
        }

        //Daylight saving time
        private void _SetDaylightSpecification()
        {   //  set the daylight saving rules of the next three years
            // Sends rules for the current year and the next two, with a fresh command for each
            // year, and uses the same second-Sunday-of-March and first-Sunday-of-November dates as
            // _SetDaylightSpecification1.
            var dmcmnd = new SCP_CMND();
            var now = DateTime.Now;
            // The first rejected year throws, and the years after it are not sent.
            for (int i = now.Year ; i < now.Year + 3; ++i)
            {
                dmcmnd = new SCP_CMND();
                dmcmnd.command = CommandType.DaylightSpecification;
                dmcmnd.cu.scp_dst.nScpID = this.Scp;
                dmcmnd.cu.scp_dst.nSMonth = 3;
                dmcmnd.cu.scp_dst.nSHh = 2;
                dmcmnd.cu.scp_dst.nSMm = 00;
                dmcmnd.cu.scp_dst.nSSs = 00;
                dmcmnd.cu.scp_dst.nEMonth = 11;
                dmcmnd.cu.scp_dst.nEHh = 2;
                dmcmnd.cu.scp_dst.nEMm = 00;
                dmcmnd.cu.scp_dst.nESs = 00;

                Int16 nSDay;
                var start = new DateTime(i, 3, 1, 0, 0, 0);
                if (start.DayOfWeek == System.DayOfWeek.Sunday)
                {
                    nSDay = 0x08;
                }
                else
                {
                    nSDay = (Int16)(0x0F - (Int16)start.DayOfWeek);
                }
                Int16 nEDay;
                var end = new DateTime(i, 11, 1, 0, 0, 0);
                if (end.DayOfWeek == System.DayOfWeek.Sunday)
                {
                    nEDay = 0x01;
                }
                else
                {
                    nEDay = (Int16)(0x08 - (Int16)end.DayOfWeek);
                }

                dmcmnd.cu.scp_dst.nSYear = (Int16)i;
                dmcmnd.cu.scp_dst.nSDay = nSDay;
                dmcmnd.cu.scp_dst.nEYear = (Int16)i;
                dmcmnd.cu.scp_dst.nEDay = nEDay;
                if (Driver.Command(ref dmcmnd, this.Scp) == false)
                {
                    throw new InvalidOperationException(string.Format("Controller._SetDaylightSpecification(): Set Daylight configuration is failed. Channel:{0}, Scp:{1}", Channel, Scp));
                }
            }
        }

		/// <summary>
		/// Copies the stored password into the command's fixed password buffer with a length of 15
		/// and sends it under parentTag; it throws when the driver returns no tag.
		/// </summary>
		unsafe private Tag _SetPassword(Tag parentTag)
		{
			var passwordCmnd = new SCP_CMND();
			passwordCmnd.command = CommandType.SetPassword;
			passwordCmnd.cu.pswd.scp_number = this.Scp;
			UnsafeConvert.MemoryCopy(passwordCmnd.cu.pswd.password, _password, 15);

			var cmndTag = Driver.Command(ref passwordCmnd, this.Scp, parentTag);
			if (cmndTag == null)
			{
				throw new InvalidOperationException(string.Format("Controller._SetPassword(): Set password is failed. Channel:{0}, Scp:{1}.", Channel, Scp));
			}
			return cmndTag;
		}

		/// <summary>
		/// Returns the driver result and does not throw, so Online decides the rollback. The
		/// channel type and port come from the connection type resolved in _Load.
		/// </summary>
		private bool _CreateChannel()
		{
			//	Create communication channel
			CommunicationsType		cType;
			Int16					cPort;
			_GetConnectionType(out cType, out cPort);

            var cnlCmnd = new SCP_CMND();
            cnlCmnd.command = CommandType.enCcCreateChannel;
            cnlCmnd.cu.channel.nChannelId = this.Channel;
            cnlCmnd.cu.channel.cType = cType;
            cnlCmnd.cu.channel.cPort = cPort;
            cnlCmnd.cu.channel.baud_rate = 0;
            // Timer values and RTS mode are fixed here; baud rate 0 is sent for every connection
            // type.
            cnlCmnd.cu.channel.timer1 = 800;
            cnlCmnd.cu.channel.timer2 = 20000;
            cnlCmnd.cu.channel.cRTSMode = 0;
			return Driver.Command(ref cnlCmnd, this.Scp);
		}

		/// <summary>
		/// Maps the stored connection type to the driver's channel type and port: serial uses the
		/// COM port, outgoing TCP uses port 0, and listener mode uses the IP port.
		/// </summary>
		private void _GetConnectionType(out CommunicationsType cType, out Int16 cPort)
		{
			switch (_typeConnection)
			{
				case ConnectionType.Serial:
				{
					cType	= CommunicationsType.Serial;
					cPort	= _comPort;
					break;
				}
				case ConnectionType.TcpIp:
				{
					cType	= CommunicationsType.TcpIp;
					cPort	= 0;
					break;
				}
				case ConnectionType.TcpIpListener:
				{
					cType	= CommunicationsType.AcceptRemote;
					cPort	= (Int16)_tcpipPort;
					break;
				}
				// Any other connection type is treated like a listener.
				default:
				{
					cType	= CommunicationsType.AcceptRemote;
					cPort	= (Int16)_tcpipPort;
					break;
				}
			}
		}

		/// <summary>
		/// Creates the SCP in the driver and, only if that succeeds, sends the daylight, SCP and
		/// database specifications, using the variants that take no parent tag.
		/// </summary>
		unsafe private bool _CreateScp()
		{
			CommunicationsType		cType;
			Int16					cPort;
			_GetConnectionType(out cType, out cPort);
            var scpCmnd = new SCP_CMND();
            scpCmnd.command = CommandType.enCcCreateScpLn;
            scpCmnd.cu.newscp_ln.nSCPId = this.Scp;
            scpCmnd.cu.newscp_ln.address = this.Number;
            // DisableAutoTransaction is added to the access flags for every connection type.
            scpCmnd.cu.newscp_ln.CommAccess = cType | CommunicationsType.DisableAutoTransaction;
            scpCmnd.cu.newscp_ln.e_max = 1;
            scpCmnd.cu.newscp_ln.poll_delay = 1000;
            scpCmnd.cu.newscp_ln.offline_time = 10000;

			// The comm string joins address and port with a dot; for example, with the default
			// address and port 3001 it becomes 0.0.0.0.3001. It is copied with a 32-byte limit,
			// and the password with a 16-byte limit.
			var commString = string.Format("{0}.{1}", _tcpipAddress, _tcpipPort);
			UnsafeConvert.MemoryCopy(scpCmnd.cu.newscp_ln.cCommString, commString, 32);
			UnsafeConvert.MemoryCopy(scpCmnd.cu.newscp_ln.cPswdString, _password, 16);
			var ret = Driver.Command(ref scpCmnd, this.Scp);

            // The return value reflects only the create command; the results of the three
            // specification commands do not change it.
            if (ret)
            {
                _SetDaylightSpecification1();
                _SetDefaultScpSpecification1();
                _SetDefaultDbSpecification1();
            }
            return ret;
		}

		/// <summary>
		/// Attaches the SCP to the channel on its primary port (nToAltPort 0); Online rolls back
		/// both the SCP and the channel if this returns false.
		/// </summary>
		private bool _AttachScp()
		{
			//	Attach SCP
			var attachCmnd		= new SCP_CMND();
			attachCmnd.command			= CommandType.AttachSCPToChannel;
			attachCmnd.cu.attach.nChannelId	= this.Channel;
			attachCmnd.cu.attach.nSCPId		= this.Scp;
			attachCmnd.cu.attach.nToAltPort	= 0;
			return Driver.Command(ref attachCmnd, this.Scp);
		}
        #endregion

        #endregion
    }
    #endregion
}
