/*
 * Handles commands for the elevators of a controller: site and device downloads, credential
 * download, status requests and firmware download. For each elevator, download sends the device
 * events, the alarm setup through ElevatorAlarmObject and the reader settings. It then requests
 * the device status and marks the elevator updated in the device map. A download for one elevator
 * (positive ObjectID) also sends holidays, time periods, the clock, and related floor, access
 * level and cardholder data, while a site-wide download sends only elevators. The alarmObject
 * field is shared between download and downloadEvent.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;
using GalleLin.Communicators.DcdCommunicator.Driver;

namespace GalleLin.Communicators.DcdCommunicator
{
	class ElevatorObject : DCDObject
	{
		private enum Mode
		{
			Full,
			Incremental
		}

		/// <summary>
		/// Replaced for each elevator in download before downloadEvent runs, because downloadEvent
		/// reads it to turn alarm IDs into alarm numbers.
		/// </summary>
		ElevatorAlarmObject alarmObject;
		ReaderObject readerObject;

		public ElevatorObject(ControllerObject controllerObject) : base(controllerObject)
		{
			readerObject = new ReaderObject(controllerObject);
		}

		public async override Task ProcessCommand(CommandMessageEx cmndMsg)
		{
			this.cmndMsg = cmndMsg;
			cmndMsg.eventMessage.Time = System.DateTime.Now;

			switch (cmndMsg.CommandID)
			{
				case HardwareCommands.Hw_Cmd_SiteDownloadIncremental:
					cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.IncrementalDowload);
					await IncrementalDownload(cmndMsg);
					break;
				case HardwareCommands.Hw_Cmd_SiteDownloadFull:
					cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.FullDowload);
					await FullDownload(cmndMsg);
					break;
				case HardwareCommands.Hw_Cmd_DeviceDownloadFull:
					cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.Device);
					// A full device download goes to FullDownload here, unlike in
					// ElevatorControlObject.
					await FullDownload(cmndMsg);
					break;
				case HardwareCommands.Hw_Cmd_DeviceDownloadCardholders:
					cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.Cardholders);
					await IncrementalDownload(cmndMsg);
					break;
                case HardwareCommands.Hw_Cmd_DownloadCredential:
                    await controllerObject.Cardholder.ProcessCommand(cmndMsg);
                    break;
				case HardwareCommands.GetStatus:
					cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.Starting_GetStatus);
					await GetStatus(cmndMsg);
					break;
				case HardwareCommands.FirmwareDownload:
					cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.Starting_FirmwareDownload);
					await FirmwareDownload();
					break;
			}
		}

		public async Task FullDownload(CommandMessageEx cmndMsg)
		{
			await controllerObject.SetDeviceMap(false, cmndMsg);

			// For a single elevator, holidays, time periods and the clock go first, followed by
			// the elevator, floors, cars, access levels and cardholders in that order.
			if (cmndMsg.ObjectID > 0)
			{
				await controllerObject.HolidayMap.FullDownload(cmndMsg);
				await controllerObject.TimePeriodsMap.FullDownload(cmndMsg);
				controllerObject.SetDateTime(false);
				await download(cmndMsg, Mode.Full);
				await new FloorObject(controllerObject).FullDownload(cmndMsg);
				await new ElevatorControlObject(controllerObject).FullDownload(cmndMsg);
				await controllerObject.AccessLevelMap.FullDownload(cmndMsg);
				await controllerObject.Cardholder.FullDownload(cmndMsg, false);
			}
			else
			{
				await download(cmndMsg, Mode.Full);
			}
		}

		private async Task IncrementalDownload(CommandMessageEx cmndMsg)
		{
			await controllerObject.SetDeviceMap(false, cmndMsg);

			// A site-wide incremental download only refreshes the device map and sends nothing
			// from here.
			if (cmndMsg.CommandID == HardwareCommands.Hw_Cmd_SiteDownloadIncremental)
			{
				return;
			}

			// Access levels are not sent here; download sends them only when the elevator has
			// address 0.
			if (cmndMsg.ObjectID > 0)
			{
				await controllerObject.HolidayMap.IncrementalDownload(cmndMsg);
				await controllerObject.TimePeriodsMap.IncrementalDownload(cmndMsg);
				controllerObject.SetDateTime(false);
				await download(cmndMsg, Mode.Incremental);
				FloorObject floorObject = new FloorObject(controllerObject);
				await floorObject.IncrementalDownload(cmndMsg);
				await controllerObject.Cardholder.IncrementalDownload(cmndMsg);
			}
			else
			{
				await download(cmndMsg, Mode.Incremental);
			}
		}

		private Task GetStatus(CommandMessageEx cmndMsg)
		{
			return cmndMsg.RequestDeviceStatus(cmndMsg.ObjectID, cmndMsg.ObjectType, true);
		}

		private async Task download(CommandMessageEx cmndMsg, Mode mode)
		{
			this.cmndMsg = cmndMsg;

			// Removed elevators are only dropped from the device map; no packets are sent for them
			// here.
			await deleteUnusedElevators();

			if (mode == Mode.Incremental && !deviceMap.IsAnyDeviceUpdated(controllerObject.ID, Common.ObjectType.DCDElevator))
			{
				return;
			}

			// Elevators
			var elevatorSet = await sqlAccess.DCDElevators_GetListAsync((cmndMsg.ObjectID > 0) ? cmndMsg.ObjectID : (int?)null, ControllerID: controllerObject.ID);
			foreach (var elevatorRow in elevatorSet)
			{
				int elevatorID = elevatorRow.ID;
				if (mode == Mode.Incremental && !deviceMap.IsDeviceUpdated(elevatorID, Common.ObjectType.DCDElevator))
				{
					continue;
				}

				// An offline elevator gets an Offline status written and is skipped without being
				// marked updated.
				if (elevatorRow.OnLine == false)
				{
					await new DeviceStatus(controllerObject).WriteDeviceStatus(elevatorID, Common.ObjectType.DCDElevator, "Offline", false);
					continue;
				}

				// create alarm map 
				alarmObject = await ElevatorAlarmObject.Create(controllerObject, elevatorID);

				//Device Events
				await downloadEvent(elevatorRow);

				//Device Alarms
				await alarmObject.Download(cmndMsg);

				// Readers
				await readerObject.Download(cmndMsg, elevatorRow, ReaderObject.Mode.Elevator);

				// if downloading just a single elevator, download related objects
				// if this ECU
				if (cmndMsg.ObjectID > 0 && mode == Mode.Incremental && elevatorRow.Address == 0)
				{
					await controllerObject.AccessLevelMap.IncrementalDownload(cmndMsg);
					await controllerObject.Cardholder.IncrementalDownload(cmndMsg);
				}

				await cmndMsg.RequestDeviceStatus(elevatorID, Common.ObjectType.DCDElevator, true);

				// update DeviceMap
				await SetUpdateDevice(elevatorID, Common.ObjectType.DCDElevator, true);
			}
		}

		private async Task deleteUnusedElevators()
		{
			List<DeviceMapItem> removedElevators = deviceMap.GetRemovedDeviceList(controllerObject.ID, Common.ObjectType.DCDElevator);
			foreach (DeviceMapItem item in removedElevators)
			{
				await deviceMap.Update(controllerObject.ID, item.ObjectID, item.ObjectTypeID);
			}
		}

		/// <summary>
		/// Clears the device at the given address. Every event flag is set off, anti-passback is
		/// disabled and the exit device is 255. The alarm setup is sent with all seven time zones
		/// and times zeroed and no supervision report.
		/// </summary>
		public async Task DeleteElevator(CommandMessageEx cmndMsg, int deviceAddress)
		{
			this.cmndMsg = cmndMsg;

			// clear Device Events
			DEVICEEVENTS cmd = new DEVICEEVENTS(controllerObject);

			cmd.wSiteNumber = controllerObject.Config.Address;
			cmd.bDeviceNumber = (byte)deviceAddress;
			cmd.bAntipassbackMode = Common.DCD.DoorAntiPassbackMode.NoAntiPassback;
			cmd.bAntipassbackTimeoutMinutes = 0;
			cmd.bDeviceNumberExit = 255;
			for (int i = 0; i < cmd.bEvents.Length; i++)
			{
				cmd.bEvents[i] = false;
			}

			await this.SendPacket(cmd);

			// Device Alarms
			SENDALARMSETUP cmd1 = new SENDALARMSETUP(controllerObject);

			cmd1.wSiteNumber = controllerObject.Config.Address;
			cmd1.DoorPropped = 0;
			cmd1.bDeviceNumber = (byte)deviceAddress;
			cmd1.bSuperviseState = Common.DCD.DoorAlarmMode.NoReport;
			cmd1.bTimezone1 = 0;
			cmd1.bTime1 = 0;
			cmd1.bTimezone2 = 0;
			cmd1.bTime2 = 0;
			cmd1.bTimezone3 = 0;
			cmd1.bTime3 = 0;
			cmd1.bTimezone4 = 0;
			cmd1.bTime4 = 0;
			cmd1.bTimezone5 = 0;
			cmd1.bTime5 = 0;
			cmd1.bTimezone6 = 0;
			cmd1.bTime6 = 0;
			cmd1.bTimezone7 = 0;
			cmd1.bTime7 = 0;

			await this.SendPacket(cmd1);
		}

		/// <summary>
		/// For each floor removed from the device map, sends an access point relay packet. Both
		/// time zones are set to 255, both times to zero, the REX history time zone to 0, and all
		/// alarm inputs are off.
		/// </summary>
		private async Task deleteUnusedElevatorRelays()
		{
			var removedElevatorControlSet = deviceMap.GetRemovedDeviceList(controllerObject.ID, Common.ObjectType.ElevatorFloor);
			foreach (DeviceMapItem item in removedElevatorControlSet)
			{
				SENDACCESSPOINTRELAYS cmd = new SENDACCESSPOINTRELAYS(controllerObject);

				cmd.wSiteNumber = controllerObject.Config.Address;
				cmd.bAccessPointNumber = (byte)item.DeviceAddress;
				cmd.bElevatorRelay = false;
				cmd.bTimezone1 = 255;
				cmd.bMode1 = Common.DCD.FirstRelayMode.Door;
				cmd.bTime1 = 0;
				cmd.bTimezone2 = 255;
				cmd.bMode2 = Common.DCD.SecondRelayMode.Door;
				cmd.bTime2 = 0;
				cmd.bProhibitRelayOnREX = SENDACCESSPOINTRELAYS.RexMode.BothRelayActivation;
				cmd.bInputDoorAjar = false;
				cmd.bTimezoneREXHistory = 0;
				cmd.bInputAlarm1 = false;
				cmd.bInputAlarm2 = false;
				cmd.bInputAlarm3 = false;
				cmd.bInputAlarm4 = false;
				cmd.bInputAlarm5 = false;
				cmd.bInputAlarm6 = false;
				cmd.bInputAlarm7 = false;

				await this.SendPacket(cmd);
			}
		}

		private async Task downloadEvent(DCDElevator elevatorRow)
		{
			DEVICEEVENTS cmd = new DEVICEEVENTS(controllerObject);

			cmd.wSiteNumber = controllerObject.Config.Address;
			// The device number is the elevator address plus 110, so address 0 gives 110.
			cmd.bDeviceNumber = controllerObject.EcuMap.EcuAddress2Number(elevatorRow.Address);
			cmd.bAntipassbackMode = Common.DCD.DoorAntiPassbackMode.NoAntiPassback;
			cmd.bAntipassbackTimeoutMinutes = 0;
			cmd.bDeviceNumberExit = 255;

			int ElevatorID = elevatorRow.ID;
			var eventRows = await sqlAccess.DCDElevatorEvents_GetListAsync(ElevatorID);

			foreach (var eventRow in eventRows)
			{
				// A missing AlarmID is treated as 0, meaning the event has no alarm.
				int alarmID = eventRow.AlarmID ?? 0;
				Common.DCD.ElevatorEventType idx = eventRow.EventTypeID;
				// The event name is the EventTypeID member name, followed by the alarm's number
				// when the event has an alarm. It is then parsed as an EventType member whose
				// value indexes bEvents. Enum.Parse throws when no member has that name, and
				// GetAlarmNumber throws for an alarm not loaded for this elevator.
				String Name = idx.ToString();
				if (alarmID != 0)
					Name += alarmObject.GetAlarmNumber(alarmID).ToString();

				byte i = (byte)Enum.Parse(typeof(EventType), Name);
				cmd.bEvents[i] = true;
			}

			await this.SendPacket(cmd);
		}

		private async Task FirmwareDownload()
		{
			// A negative result means the ECU is not mapped in the device map.
			int EcuAdress = deviceMap.iAccess2Millennium(cmndMsg.ObjectID, cmndMsg.ObjectType);
			if (EcuAdress < 0)
				throw new DCDObjectException("Ecu is disabled");

			// Devices reporting a version below "1A" are refused before any image is sent.
			if (controllerObject.CompareDeviceVersion(EcuAdress, "1A") < 0)
				throw new DCDObjectException("Ecu not support firmware download");

			byte[] firmwareImage = null;
			if (cmndMsg.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.FirmwareImage))
				firmwareImage = (byte[])cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.FirmwareImage];

			// Unlike ElevatorControlObject, the mapped address is passed without ECD-to-ECU
			// conversion.
			await controllerObject.FirmwareDownload(cmndMsg, (byte)EcuAdress, firmwareImage);
		}
	}
}
