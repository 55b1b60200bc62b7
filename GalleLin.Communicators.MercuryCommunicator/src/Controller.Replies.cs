/*
 * Handles replies coming back from the controller driver. _ParseReplyMsg takes a boxed SCP_REPLY
 * and dispatches it by reply type to the communication-status, ID-report, SIO-status and
 * transaction handlers, timing some of them. A communication status of Ok can start the download
 * chain under _RootCmndTag and marks the controller Online; Failed sends Offline events and may
 * fail the root command. Transaction events are converted to local time and routed by source type
 * to handlers that turn transaction codes and masked status bits into values sent through
 * Event.Controller, Event.Input or Event.Output. The handlers share State, _cmndStatus,
 * _RootCmndTag and _sensQueue with the rest of the class.
 */
using System;
using System.Threading;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.Common.DCD;
using static GalleLin.Common.EventStateValue.MercuryController;
using static GalleLin.Common.EventStateValue.MercuryInput;
using static GalleLin.Common.EventStateValue.MercuryOutput;
using GalleLin.Common.Mercury;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Communicators.MercuryCommunicator
{
internal sealed partial class Controller {

    #region ControllerStatuses

	//Issue the event for concrete device class. Here device map is used.
	//	Status of unit: online = SIO_ONLINE, offline = SIO_OFFLINE(for input supervisory event also).
	//Other status will be copied to device status.
	private void	_ReplyCommStatus( ref SCPReplyCommStatus commStatus) {

		// One timestamp is taken up front, so every event sent for this reply carries the same
		// time, even if the download setup below takes a while.
		DateTime eventTime	= DateTime.Now;

		//clear send queue list
		_sensQueue.Clear();

		// _sensQueue, which DirectCommandStatus replies fill with sequence numbers, is cleared
		// above on every communication status before the status is examined, so entries from
		// before the change are dropped whatever the new status is.
		switch (commStatus.status) {
		// The download branch runs only when a download is pending or the controller has not been
		// online yet (Connecting or None); otherwise Ok only sets Online, sends the event, marks
		// the map complete and may complete the root command.
		case ReplyCommStatus.Ok:
			//_StartControllerCommand		if command did not run
			if (_cmndStatus.Status == CntrlrCmndStatus.CmndStatus.Download
				|| State == ControllerState.Connecting || State == ControllerState.None)
			{
				//if command hierarchy did not start executing
				if (State == ControllerState.Connecting || State == ControllerState.None)
				{
					//if it is connection application, the controller has connected and commands have been executing, then start controller command block
					if (_cmndStatus.Status == Controller.CntrlrCmndStatus.CmndStatus.None)
						_StartControllerCommand( new CntrlrCmndStatus(CntrlrCmndStatus.CmndStatus.Connecting, false));
				}


				//Activaiting controller transaction queue
				_EnableTransaction();

				//status request
				SCP_CMND		command;
				// The SCP status request is sent first, then an SIO status request for units 0 to
				// 31 (first 0, count 32); both go straight through Driver.Command rather than
				// through the tag tree.
				command				= new()
				{
					command = CommandType.ScpStatusRequest
					,cu =
					{
						idrq =
						{
							scp_number	= Scp
						}
					}
				};

				Driver.Command( ref command, Scp);

				command				= new()
				{
					command = CommandType.SIOStRq
					,cu =
					{
						sio_srq =
						{
							scp_number	= Scp, first = 0, count = 32
						}
					}
				};
				Driver.Command( ref command, Scp);

				//_downloadCmndTag - tag for a command chain that downloads all data to controller

				//new Tag for start controller configuration panel
				Tag downloadCmndTag		= _RootCmndTag.AddChild( Tag.Value.Packet);

				// All children and handlers are attached inside the EditingTag scope, which closes
				// only after the date/time download has also been queued under the same parent
				// tag.
				using (new EditingTag(downloadCmndTag))
				{
					// When the whole download tree commits, _CompleteControllerCommand runs; a
					// rejection runs _FailedControllerCommand, the same pair the Failed branch
					// below can call directly.
					downloadCmndTag.AddCommit = _CompleteControllerCommand;//approval the root tag after completing the tree of hierarchy
					downloadCmndTag.DoReject = _FailedControllerCommand;//Emergency request of rootdownloadCmndTag;

					//_downloadCmndTag - the tag for defining commonly SCP.
					Tag subTag					= downloadCmndTag.AddChild( Tag.Value.Packet);
					subTag.Command				= CommandType.ScpSpecification;
					subTag.ObjectID				= ID;
					subTag.DeviceType			= MercuryDeviceType.Controller;
					subTag.CompanyID            = Company;
					// RejectMsg tells which stage failed: this child reports Failed_Controller,
					// and the database child below reports Failed_DbSpecification.
					subTag.RejectMsg            = new DownloadStatus( DownloadStatus.ValueIDs.Failed_Controller);

					// Defaults are filled in after the identity fields (command, ID, device type,
					// company) have been set on the tag.
					_SetDefaultScpSpecification( subTag);

					// The daylight specification is added only when _daylightFlag is On; it takes
					// no tag argument, so it does not work through subTag.
					if (_daylightFlag == Flag.On)
						_SetDaylightSpecification();

					//_downloadCmndTag - SCP database specification download.
					subTag						= downloadCmndTag.AddChild( Tag.Value.Packet);

					subTag.Command				= CommandType.AccessDatabaseSpec;
					subTag.ObjectID				= ID;
					subTag.DeviceType			= MercuryDeviceType.Controller;
					subTag.CompanyID            = Company;
					subTag.RejectMsg            = new DownloadStatus( DownloadStatus.ValueIDs.Failed_DbSpecification);

					this._SetDefaultDbSpecification( subTag);

					// Msp1.Download receives the same parent tag, so whatever it adds becomes part
					// of this tree and its commit or reject.
					Msp1.Download( this, downloadCmndTag);

					_DownloadDateTime( downloadCmndTag);
				}
			}

			// State becomes Online on every Ok reply, whether or not the download branch ran.
			State			= ControllerState.Online;

			Event.Controller.Send
			( this, CommunicationStatus.ValueIDs.Online, _communicator, eventTime);

			// DownloadComplete is called on a controller-level map built for this ID with number
			// 0. Afterwards, a root command in any status other than None, Download or Connecting
			// is completed right here; those three statuses are left to the download tree's commit
			// handler.
			DeviceMap map					= new( SqlConn, null, ID, MercuryDeviceType.Controller, 0, new DeviceAddress());
			map.DownloadComplete();

			//commit completing the root command
			if (_cmndStatus.Status != CntrlrCmndStatus.CmndStatus.None && _cmndStatus.Status != CntrlrCmndStatus.CmndStatus.Download
                                                                       && _cmndStatus.Status != CntrlrCmndStatus.CmndStatus.Connecting)
				_CompleteControllerCommand();

			break;

		// A Disconnected controller is left untouched: no events and no state change. Otherwise,
		// failed flags in the root tag are cleared first.
		case ReplyCommStatus.Failed:
			if (State == ControllerState.Disconnected)
				break;

			//_RootCmndTag - reset failed parameter in a root tag
			_RootCmndTag.ClearFailed();

			//The controller has become offline
			switch (commStatus.error_code) {
			// Each known error code sends its specific Offline_* event, and the generic Offline
			// event follows for every code. NoError sends only the generic one; an unlisted code
			// logs a warning and sends Undefined before it.
			case ReplyErrorStatus.Cipher:
				Event.Controller.Send(this, CommunicationStatus.ValueIDs.Offline_Cipher,		_communicator, eventTime);
				break;
			case ReplyErrorStatus.CommandTooLong:
				Event.Controller.Send(this, CommunicationStatus.ValueIDs.Offline_CmndTooLong,_communicator, eventTime);
				break;
			case ReplyErrorStatus.CRCError:
				Event.Controller.Send(this, CommunicationStatus.ValueIDs.Offline_CRCError,		_communicator, eventTime);
				break;
			case ReplyErrorStatus.Deleted:
				Event.Controller.Send(this, CommunicationStatus.ValueIDs.Offline_Deleted,		_communicator, eventTime);
				break;
			case ReplyErrorStatus.Detached:
				Event.Controller.Send(this, CommunicationStatus.ValueIDs.Offline_ChannelDetached,		_communicator, eventTime);
				break;
			case ReplyErrorStatus.Timeout:
				Event.Controller.Send(this, CommunicationStatus.ValueIDs.Offline_Timeout,		_communicator, eventTime);
				break;
			case ReplyErrorStatus.ReplyTooLong:
				Event.Controller.Send(this, CommunicationStatus.ValueIDs.Offline_ReplyTooLong,	_communicator, eventTime);
				break;
			case ReplyErrorStatus.SequenceNumber:
				Event.Controller.Send(this, CommunicationStatus.ValueIDs.Offline_SequenceNumber,	_communicator, eventTime);
				break;
			case ReplyErrorStatus.NoError:
				break;
			default:
				_logger.LogWarning($"ControllThreadReply._ReplyCommStatus: RaplyErrorStatus {commStatus.error_code} is not available.");
				Event.Controller.Send(this, CommunicationStatus.ValueIDs.Undefined,	_communicator, eventTime);
				break;
			}

			Event.Controller.Send(this, CommunicationStatus.ValueIDs.Offline, _communicator, eventTime);

			// State turns Offline only after both offline events have been sent.
			State			= ControllerState.Offline;

			//set up timer for restaring command after 60 sec
			if(_typeConnection == ConnectionType.TcpIpListener)
			{
				// Only TcpIpListener connections arm _offlineTimer, with a due time of 60000 ms
				// (60 s) and a period of 0; other connection types get no restart timer here.
				_logger.LogWarning("Set restart timer for Controler " + Name);
				_offlineTimer.Change(60000, 0);
			}

			//failed root command
			if (_cmndStatus.Status != CntrlrCmndStatus.CmndStatus.None)
			{
				//Activating offline command processing
				if (_cmndStatus.BeOffline)
				{
					// BeOffline is a one-shot flag. The first failure clears it and fails the root
					// command only if bOnlineOffline is Offline; any later failure, with the flag
					// now false, fails the command unconditionally.
					_cmndStatus.BeOffline	= false;

					if (bOnlineOffline == CntrlrOnlineOfflineCommand.Offline)
						_FailedControllerCommand();
				}
				else
					//failed root command
					_FailedControllerCommand();
			}
			break;

		// Unknown and any other status clear the failed flags, log a warning and send Undefined,
		// without changing State.
		case ReplyCommStatus.Unknown:
			_RootCmndTag.ClearFailed();
			_logger.LogWarning("ControllThreadReply._ReplyCommStatus: ReplyCommStatus is Unknown");
			Event.Controller.Send( this, CommunicationStatus.ValueIDs.Undefined, _communicator, eventTime);
			break;
		default:
			_RootCmndTag.ClearFailed();
			_logger.LogWarning($"ControllThreadReply._ReplyCommStatus: ReplyCommStatus is {commStatus.status}");
			Event.Controller.Send( this, CommunicationStatus.ValueIDs.Undefined, _communicator, eventTime);
			break;
		}
	}

	/// Controller's identification report.
	private void _IDReport(ref SCPReplyIDReport id) {
		//If the controller is application's own thread - checking correctness of the controller OEM-code.
		if (_oemCode != 0 && id.nOemCode != 0 && id.nOemCode != _oemCode) {
			// The OEM check is skipped when either code is 0, so an unset _oemCode or a report
			// without a code passes. On a mismatch, BadOEM is sent, Offline() is called and no
			// status is stored.
			Event.Controller.Send( this, CommunicationStatus.ValueIDs.BadOEM, _communicator, DateTime.Now);
			Offline();
			return;
		}

		//Get data about Driver library version
		ScpVersion version			= Driver.GetVersion();

		String libVersion = version.ProductMajor + "." + version.ProductMinor + "." 
								+ version.BuildNumber + "." + version.RevisionNumber;

		// Pairs are written as size\free or max\active; for example, ram_size 512 and ram_free 128
		// give "ram:512\128". The controller clock is converted with UtcTimeToControllerTime and
		// shown in "G" format.
		String status = $"ControllerTime = {UtcTimeToControllerTime(id.e_sec).ToString("G")}\n"
						+ $"SCP= {Scp}, ID = {id.scp_id}\n"
						+ $"ram:{id.ram_size}\\{id.ram_free}\n"
						+ $"bio1:{id.bio1_max}\\{id.bio1_active}, bio2:{id.bio2_max}\\{id.bio2_active}\n"
						+ $"s\\n:0.{id.serial_number}\n"
						+ $"Scpd_Net.dll Version:{libVersion}";

        DCDDeviceStatus sts = new()
        {
			State = status
			,UserCount = $"cards:{id.db_max}\\{id.db_active}, assets={id.adb_max}\\{id.adb_active}"
			,Version = $"{id.device_ver}.{id.sft_rev_major}.{id.sft_rev_minor} firmware_download:{id.firmware_advisory}"
        };

        // The whole report is stored as sts.ToString() under the ControllerStatus state for this
        // controller ID.
        SqlConn.ObjectStatus_Update( ID, EventStateIDs.ControllerStatus, ObjectType.MercuryController, 1, null, sts.ToString());

	}

	/// Private helper functions.
	private void _SioStatus( ref SCPReplySrSio stsSio) {
		// Only a com_status equal to Secure counts as communicating; every other value passes
		// false.
		bool com_status			= stsSio.com_status == (int)ConnectionStatus.Secure;
		SetSioCommunicationStatus( stsSio.number, com_status, DateTime.Now);
	}

	#endregion //ControllerStatuses

	/// <summary>
	/// Parse reply message
	/// </summary>
	/// <param name="replyMsg1">buffer with message</param>
	public void	_ParseReplyMsg( object replyMsg1)
	{
        // An argument of any other type makes this cast throw, so callers must pass an SCP_REPLY.
        SCP_REPLY replyMsg = (SCP_REPLY)replyMsg1;

        // One stopwatch serves all cases; each timed case starts it itself, and a handler that
        // takes more than 1000 ms is logged as a warning.
        System.Diagnostics.Stopwatch stopWatch	= new();

		switch (replyMsg.type) {

		// _RootCmndTag.Check matches the sequence number against the tag tree with the reported
		// status. The number is then added to _sensQueue, which _ReplyCommStatus clears.
		case ReplyType.DirectCommandStatus:
			stopWatch.Start();
			SCPReplyCmndStatus status	= replyMsg.u.cmnd_sts;
			_logger.LogInformation(
				$"DirectCommandStatus Tag: controller({ID}) scp({replyMsg.nSCPNumber}) tag({status.sequence_number}) status({status.status}) time:{DateTime.Now}"
			);
			_RootCmndTag.Check( status.sequence_number, status.status);

			//Sensing accepted tags?
			_sensQueue.Plus((ulong)status.sequence_number);
			stopWatch.Stop();
			if (stopWatch.ElapsedMilliseconds > 1000)
				_logger.LogWarning($"DirectCommandStatus Time worked {stopWatch.Elapsed} controller {Name} tag {status.sequence_number} status {status.status} time {DateTime.Now}");
			break;

		case ReplyType.CommStatus:
			stopWatch.Start();
			_logger.LogInformation($"Event: controller({ID}), scp({replyMsg.nSCPNumber}), status({replyMsg.u.comm.status})");
			_ReplyCommStatus( ref replyMsg.u.comm);
			stopWatch.Stop();
			if (stopWatch.ElapsedMilliseconds > 1000)
				_logger.LogWarning($"CommStatus Time worked {stopWatch.Elapsed} controller {Name} status {replyMsg.u.comm.status} time {DateTime.Now}");
			break;

		// The archive time is converted using the reply's own nSCPNumber, and an event older than
		// 5 s warns; an event stamped 10:00:00 and handled at 10:00:07 gives 7 s. A timestamp
		// ahead of now gives a negative difference and no warning. Timing starts after this check.
		case ReplyType.TranLogEvent:
			int time					=  Driver.GetLocalTime( replyMsg.nSCPNumber, replyMsg.u.tran.time);
			DateTime localArchiveTime	=  ControllerTimeToLocalTime(time);
			if ((DateTime.Now - localArchiveTime).TotalSeconds > 5)
				_logger.LogWarning($"TranLogEventWork hardwareTime:{localArchiveTime} localtime:{DateTime.Now}");
			stopWatch.Start();
			_ReplyTranEvent(ref replyMsg.u.tran);
			stopWatch.Stop();
			if (stopWatch.ElapsedMilliseconds > 1000)
				_logger.LogWarning($"TranLogEvent Time worked {stopWatch.Elapsed} controller {Name} source_number {replyMsg.u.tran.source_number} source_type {replyMsg.u.tran.source_type} time {DateTime.Now}");
			break;

		// ID reports and SIO status replies are not timed.
		case ReplyType.IDReport:
			_IDReport(ref replyMsg.u.id);
			break;

		case ReplyType.SioStatus:
			// The SIO status is copied into a local before being passed by ref, so _SioStatus
			// works on that copy.
			SCPReplySrSio _srSioSts	= replyMsg.u.sts_sio;
			_SioStatus( ref _srSioSts);
			break;

		// These types are ignored, and any type not listed also falls through with no action.
		case ReplyType.Unknown:
		case ReplyType.ACK:
		case ReplyType.NAK:
		case ReplyType.UTAGReport:
		case ReplyType.TranLogStatus:
		case ReplyType.MSP1Status:
		case ReplyType.MonitorPointStatus:
		case ReplyType.ControlPointStatus:
		case ReplyType.ACRStatus:
		case ReplyType.TimezoneStatus:
		case ReplyType.TriggerVariableStatus:
			break;

		}
	}

	/// <summary>
	/// Parse and check transaction data.
	/// </summary>
	/// <param name="tranEvent"></param>
	private void _ReplyTranEvent( ref SCPReplyTransaction tranEvent)
	{
		// The time is converted again here using this controller's Scp, independently of any
		// conversion the caller made.
		int time					=  Driver.GetLocalTime(Scp, tranEvent.time);
		DateTime localArchiveTime	=  ControllerTimeToLocalTime(time);

		// SioDiagnostic, AcrTamper and unlisted source types produce no event.
		switch (tranEvent.source_type) {
		case SourceType.MonitorPoint:
			_MonitorPointEvent( ref tranEvent, localArchiveTime);
			break;
		case SourceType.ControlPoint:
			_ControlPointEvent( ref tranEvent, localArchiveTime);
			break;
		case SourceType.Acr:
			_AcrEvent( ref tranEvent, localArchiveTime);
			break;
		case SourceType.AcrSensor:
			_AcrSensor( ref tranEvent, localArchiveTime);
			break;
		case SourceType.Area:
			_AreaEvent( ref tranEvent, localArchiveTime);
			break;
		case SourceType.SioCommunication:
			_SioCommunication( ref tranEvent, localArchiveTime);
			break;
		case SourceType.ScpLcl:
			_LclEvent( ref tranEvent, localArchiveTime);
			break;
		case SourceType.SioTamper:
			_CabinetTamperEvent( ref tranEvent, localArchiveTime);
			break;
		case SourceType.SioPower:
			_PowerTamperEvent( ref tranEvent, localArchiveTime);
			break;
		case SourceType.SioDiagnostic:
		case SourceType.AcrTamper:
			break;
		}
	}

	/// <summary>
	/// Cabinet tamper transaction handler
	/// </summary>
	/// <param name="tranEvent">the event</param>
	/// <param name="dt">the event occur time</param>
	private void _CabinetTamperEvent( ref SCPReplyTransaction tranEvent, DateTime dt) {
		// Only change-of-state transactions are handled; any other type returns without sending an
		// event.
		if (tranEvent.tran_type != TransactionType.CoS)
			return;

		// The named cases listed beside default share its branch and send Unknown. Online and
		// Latched map directly, and a normal connection reads the masked status bits.
		switch (tranEvent.tran_code) {
		case TranCode.CoS_None:
		case TranCode.Sys_SCPPowerUpDiagnostics:
		case TranCode.Sys_HostCommunicationsOffline:
		default:
			Event.Controller.Send( this, CabinetTamper.ValueIDs.Unknown, _communicator, dt);
			break;
		case TranCode.Sys_HostCommunicationsOnline:
			Event.Controller.Send( this, CabinetTamper.ValueIDs.Online, _communicator, dt);
			break;
		case TranCode.Sys_TransactionCountExceedsThePresetLimit:
			Event.Controller.Send( this, CabinetTamper.ValueIDs.Latched, _communicator, dt);
			break;
		case TranCode.SioComm_Online_Normalconnection:
			// Only the bits in StsCabinetTamper.Mask are compared, so other bits set in status do
			// not affect the result.
			switch (tranEvent.arg.cos.status & (int)StsCabinetTamper.Mask) {
			case (int)StsCabinetTamper.Normal:
				Event.Controller.Send( this, CabinetTamper.ValueIDs.Normal, _communicator, dt);
				break;
			case (int)StsCabinetTamper.OpenNow:
				Event.Controller.Send( this, CabinetTamper.ValueIDs.OpenNow, _communicator, dt);
				break;
			case (int)StsCabinetTamper.OpenLatched:
				Event.Controller.Send( this, CabinetTamper.ValueIDs.OpenLatched, _communicator, dt);
				break;
			case (int)StsCabinetTamper.ShortNow:
				Event.Controller.Send( this, CabinetTamper.ValueIDs.ShortNow, _communicator, dt);
				break;
			case (int)StsCabinetTamper.ShortLatched:
				Event.Controller.Send( this, CabinetTamper.ValueIDs.ShortLatched, _communicator, dt);
				break;
			default:
				Event.Controller.Send( this, CabinetTamper.ValueIDs.Unknown, _communicator, dt);
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Power supply tamper transaction handler
	/// </summary>
	/// <param name="tranEvent">the event</param>
	/// <param name="dt">the event occur time</param>
	private void _PowerTamperEvent( ref SCPReplyTransaction tranEvent, DateTime dt) {
		// Same mapping as the cabinet tamper handler, but with PowerTamper values and the
		// StsPowerTamper mask.
		if (tranEvent.tran_type != TransactionType.CoS)
			return;

        switch (tranEvent.tran_code)
        {
            case TranCode.CoS_None:
            case TranCode.Sys_SCPPowerUpDiagnostics:
            case TranCode.Sys_HostCommunicationsOffline:
            default:
                Event.Controller.Send(this, PowerTamper.ValueIDs.Unknown, _communicator, dt);
                break;
            case TranCode.Sys_HostCommunicationsOnline:
                Event.Controller.Send(this, PowerTamper.ValueIDs.Online, _communicator, dt);
                break;
            case TranCode.Sys_TransactionCountExceedsThePresetLimit:
                Event.Controller.Send(this, PowerTamper.ValueIDs.Latched, _communicator, dt);
                break;
            case TranCode.SioComm_Online_Normalconnection:
                switch (tranEvent.arg.cos.status & (int)StsPowerTamper.Mask)
                {
                    case (int)StsPowerTamper.Normal:
                        Event.Controller.Send(this, PowerTamper.ValueIDs.Normal, _communicator, dt);
                        break;
                    case (int)StsPowerTamper.OpenNow:
                        Event.Controller.Send(this, PowerTamper.ValueIDs.OpenNow, _communicator, dt);
                        break;
                    case (int)StsPowerTamper.OpenLatched:
                        Event.Controller.Send(this, PowerTamper.ValueIDs.OpenLatched, _communicator, dt);
                        break;
                    case (int)StsPowerTamper.ShortNow:
                        Event.Controller.Send(this, PowerTamper.ValueIDs.ShortNow, _communicator, dt);
                        break;
                    case (int)StsPowerTamper.ShortLatched:
                        Event.Controller.Send(this, PowerTamper.ValueIDs.ShortLatched, _communicator, dt);
                        break;
                    default:
                        Event.Controller.Send(this, PowerTamper.ValueIDs.Unknown, _communicator, dt);
                        break;
                }
                break;
        }
	}

	/// <summary>
	/// Local monitor transaction handler
	/// </summary>
	/// <param name="tranEvent">the event</param>
	/// <param name="dt">the event occur time</param>
	private void _LclEvent( ref SCPReplyTransaction tranEvent, DateTime dt) {
		// Follows the tamper handlers, except that StsLocal has no open-latched case and Open maps
		// to OpenCircuit.
		if (tranEvent.tran_type != TransactionType.CoS)
			return;

		switch (tranEvent.tran_code) {
		case TranCode.CoS_None:
		case TranCode.Sys_SCPPowerUpDiagnostics:
		case TranCode.Sys_HostCommunicationsOffline:
		default:
			Event.Controller.Send( this, LocalMonitor.ValueIDs.Unknown, _communicator, dt);
			break;
		case TranCode.Sys_HostCommunicationsOnline:
			Event.Controller.Send( this, LocalMonitor.ValueIDs.Online, _communicator, dt);
			break;
		case TranCode.Sys_TransactionCountExceedsThePresetLimit:
			Event.Controller.Send( this, LocalMonitor.ValueIDs.Latched, _communicator, dt);
			break;
		case TranCode.SioComm_Online_Normalconnection:
			switch (tranEvent.arg.cos.status & (int)StsLocal.Mask) {
			case (int)StsLocal.Normal:
				Event.Controller.Send( this, LocalMonitor.ValueIDs.Normal, _communicator, dt);
				break;
			case (int)StsLocal.Open:
				Event.Controller.Send( this, LocalMonitor.ValueIDs.OpenCircuit, _communicator, dt);
				break;
			case (int)StsLocal.ShortNow:
				Event.Controller.Send( this, LocalMonitor.ValueIDs.ShortNow, _communicator, dt);
				break;
			case (int)StsLocal.ShortLatched:
				Event.Controller.Send( this, LocalMonitor.ValueIDs.ShortLatched, _communicator, dt);
				break;
			default:
				Event.Controller.Send( this, LocalMonitor.ValueIDs.Unknown, _communicator, dt);
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Monitor status changing handler
	/// </summary>
	/// <param name="tranEvent">the event</param>
	/// <param name="dt">occur time</param>
	private void _MonitorPointEvent( ref SCPReplyTransaction tranEvent, DateTime dt) {
		if (tranEvent.tran_type != TransactionType.CoS)
			return;

		// Status starts as Undefined and stays so for unlisted codes or an unknown fault code; the
		// input event is still sent with Undefined.
		InputStatus.ValueIDs status	= InputStatus.ValueIDs.Undefined;

		switch (tranEvent.tran_code) {
		case TranCode.Sys_SCPPowerUpDiagnostics:
			status			= InputStatus.ValueIDs.SCPPowerUpDiagnostics;
			break;
		case TranCode.Sys_HostCommunicationsOffline:
			status			= InputStatus.ValueIDs.HostCommunicationsOffline;
			break;
		case TranCode.Sys_HostCommunicationsOnline:
			status			= InputStatus.ValueIDs.Online;
			break;
		case TranCode.Sys_TransactionCountExceedsThePresetLimit:
			status			= InputStatus.ValueIDs.Latched;
			break;
		case TranCode.SioComm_Online_Normalconnection:
			// The status is first cut to its low byte and then masked; for example, 0x1203 &
			// 0x00ff gives 0x03 before the StsXInput mask, so high-byte bits never reach the
			// comparison.
			int faultCode	= tranEvent.arg.cos.status & 0x00ff & (int)StsXInput.Mask;
			switch (faultCode) {
			case (int)StsXInput.Normal:
				status		= InputStatus.ValueIDs.Normal;
				break;
			case (int)StsXInput.Open:
				status		= InputStatus.ValueIDs.OpenCircuit;
				break;
			case (int)StsXInput.ShortNow:
				status		= InputStatus.ValueIDs.ShortNow;
				break;
			case (int)StsXInput.ShortLatched:
				status		= InputStatus.ValueIDs.ShortLatched;
				break;
			case (int)StsXInput.ExceedsPresetLimit:
				status		= InputStatus.ValueIDs.ExceedsPresetLimit;
				break;
			default:
				_logger.LogError($"ControllerThreadReplyTransaction._MonitorPointEvent: Unknown FaultCode. tranType:{tranEvent.tran_type}, tranCode:{tranEvent.tran_code}, faultCode:{faultCode}");
				break;
			}
			break;
		case TranCode.SioComm_HexLoadReport_SernumIsAddressLoaded:
			status		= InputStatus.ValueIDs.HexLoadReport;
			break;
		case TranCode.CardFull_RequestGranted_FacilityCodeVerifiedNotUsed:
			status		= InputStatus.ValueIDs.ProgreamActive;
			break;
		}

        // The input is looked up by source_number among this controller's monitor points; when no
        // map exists, an error is logged instead of sending.
        DeviceMap map	= DeviceMap.GetItem( this, MercuryDeviceType.MonitorPoint, (int)tranEvent.source_number, false);
        if (map.IsExist)
			Event.Input.Send( this, map.ObjectID, Company, status, _communicator, dt);
		else
			_logger.LogError($"COntrollerThreadReplyTransaction._MonitorPointEvent(): Controller:{ID}, Status:{status}, Input {tranEvent.source_number} is not find in DeviceMap");
	}

	/// <summary>
	/// Control point status changing handler
	/// </summary>
	/// <param name="tranEvent">the event</param>
	/// <param name="dt">occur time</param>
	private void _ControlPointEvent( ref SCPReplyTransaction tranEvent, DateTime dt) {
		if (tranEvent.tran_type != TransactionType.CoS)
			return;

		// Power-up and host-offline codes set Undefined explicitly, the same as the initial value,
		// while unlisted codes also leave Undefined but log an error. Unlike monitor points, no
		// status bits are read.
		OutputStatus.ValueIDs status	= OutputStatus.ValueIDs.Undefined;

		switch (tranEvent.tran_code) {
		case TranCode.Sys_SCPPowerUpDiagnostics:
			status			= OutputStatus.ValueIDs.Undefined;
			break;
		case TranCode.Sys_HostCommunicationsOffline:
			status			= OutputStatus.ValueIDs.Undefined;
			break;
		case TranCode.Sys_HostCommunicationsOnline:
			status			= OutputStatus.ValueIDs.Normal;
			break;
		case TranCode.Sys_TransactionCountExceedsThePresetLimit:
			status			= OutputStatus.ValueIDs.Latched;
			break;
		default:
			_logger.LogError($"ControllerThreadReplyTransaction._ControlPointEvent: Unknown TranCode. tranType:{tranEvent.tran_type}, tranCode:{tranEvent.tran_code}");
			break;
		}

        // The output is looked up by source_number among this controller's control points; when no
        // map exists, an error is logged instead of sending.
        DeviceMap map = DeviceMap.GetItem( this, MercuryDeviceType.ControlPoint, (int)tranEvent.source_number, false);
        if (map.IsExist)
			Event.Output.Send( this, map.ObjectID, Company, status, _communicator, dt);
		else
			_logger.LogError($"COntrollerThreadReplyTransaction._ControlPointEvent(): Controller:{ID}, Status:{status}, Output {tranEvent.source_number} is not find in DeviceMap");
	}
	}

}
