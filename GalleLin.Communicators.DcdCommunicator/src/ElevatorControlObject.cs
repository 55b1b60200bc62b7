/*
 * Sends car-to-floor relay maps to the controller as ECUREADERTORELAYMAP packets, one per elevator
 * car, and routes download, status and firmware commands for cars. A full download sends every car
 * of the controller, or only the targeted car. An incremental download sends only the cars the
 * device map marks as updated. Cars removed from the device map are first sent a packet with no
 * relays set. After each car, the reader settings of the elevator at address 0 may be resent, and
 * the car is marked updated in the device map.
 */
using System;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;
using GalleLin.Communicators.DcdCommunicator.Driver;

namespace GalleLin.Communicators.DcdCommunicator
{
	class ElevatorControlObject : DCDObject
	{
		private enum Mode
		{
			Full,
			Incremental
		}

		public ElevatorControlObject(ControllerObject controllerObject) : base(controllerObject)
		{
		}

		public override Task ProcessCommand(CommandMessageEx cmndMsg)
		{
			cmndMsg.eventMessage.Time = System.DateTime.Now;
			switch (cmndMsg.CommandID)
			{
				case HardwareCommands.Hw_Cmd_SiteDownloadIncremental:
					cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.IncrementalDowload);
					return IncrementalDownload(cmndMsg);
				case HardwareCommands.Hw_Cmd_SiteDownloadFull:
					cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.FullDowload);
					return FullDownload(cmndMsg);
				case HardwareCommands.Hw_Cmd_DeviceDownloadFull:
					cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.Device);
					// A full device download is handled the same way as an incremental download
					// here.
					return IncrementalDownload(cmndMsg);
                
				case HardwareCommands.Hw_Cmd_DeviceDownloadCardholders:
					cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.Cardholders);
					return IncrementalDownload(cmndMsg);
				case HardwareCommands.GetStatus:
					cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.Starting_GetStatus);
					return GetStatus(cmndMsg);
				case HardwareCommands.FirmwareDownload:
					cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.Starting_FirmwareDownload);
					return FirmwareDownload(cmndMsg);
				default:
					// Other commands complete at once with no action.
					return Task.FromResult(0);
			}
		}

		public async Task FullDownload(CommandMessageEx cmndMsg)
		{
			await download(cmndMsg, Mode.Full);
		}

		public async Task IncrementalDownload(CommandMessageEx cmndMsg)
		{
            // Commands that carry an elevator ID are passed whole to cardholder handling and send
            // no relay maps.
            if (cmndMsg.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.ElevatorId))
            {
                await controllerObject.Cardholder.ProcessCommand(cmndMsg);
                return;
            }

            await download(cmndMsg, Mode.Incremental);
		}

		private async Task download(CommandMessageEx cmndMsg, Mode mode)
		{
			this.cmndMsg = cmndMsg;

			// Removed cars are cleared before the incremental check, so they are handled even when
			// no car is marked updated.
			await deleteUnused();

            if (mode == Mode.Incremental && !deviceMap.IsAnyDeviceUpdated(controllerObject.ID, Common.ObjectType.DCDElevatorCar))
            {
                return;
            }

            await controllerObject.SetDeviceMap(false, cmndMsg);

            // Only the targeted car is loaded when the command names a car with a positive ID;
            // otherwise all cars of this controller are loaded.
            var controllerSet = await sqlAccess.DCDElevatorCars_GetListAsync((cmndMsg.ObjectType == Common.ObjectType.DCDElevatorCar && cmndMsg.ObjectID > 0) ? cmndMsg.ObjectID : (int?)null, ControllerID: controllerObject.ID);

			// One packet object is reused for every car; its relay array is cleared after each
			// send so the floors of one car do not carry over to the next.
			ECUREADERTORELAYMAP cmd = new ECUREADERTORELAYMAP(controllerObject);
			cmd.wSiteNumber = controllerObject.Config.Address;
			foreach (var controllerRow in controllerSet)
			{
				int ObjectID = controllerRow.ID;
                if (mode == Mode.Incremental && !deviceMap.IsDeviceUpdated(ObjectID, Common.ObjectType.DCDElevatorCar))
                {
                    continue;
                }

				cmd.bReaderNumber = controllerRow.Address;
				foreach (var floorRow in await sqlAccess.DCDElevatorCarFloor_GetListAsync(CarID: ObjectID))
				{
					int floor = floorRow.FloorID;
					// Floors with no relay mapping come back negative and are left off.
					int Relay = deviceMap.iAccess2Millennium(floor, Common.ObjectType.ElevatorFloor);
					if (Relay >= 0)
						cmd.aRelay[Relay] = true;
				}
				await this.SendPacket(cmd);

				if (mode == Mode.Incremental || cmndMsg.ObjectType == Common.ObjectType.DCDElevatorCar)
				{
                    var elevatorSet = await sqlAccess.DCDElevators_GetListAsync(ControllerID: controllerObject.ID);
					foreach (var elevatorRow in elevatorSet)
					{
						// Only the first elevator with address 0 is resent.
						if (elevatorRow.Address == 0) // and this is ECU
						{
							ReaderObject readerObject = new ReaderObject(controllerObject);
							await readerObject.Download(cmndMsg, elevatorRow, ReaderObject.Mode.Elevator);
							break;
						}
					}
				}
				Array.Clear(cmd.aRelay, 0, cmd.aRelay.Length);
				// update DeviceMap
				await SetUpdateDevice(ObjectID, Common.ObjectType.DCDElevatorCar, true);
			}
		}

		protected async Task deleteUnused()
		{
			foreach (DeviceMapItem item in deviceMap.GetRemovedDeviceList(controllerObject.ID, Common.ObjectType.DCDElevatorCar))
			{
				ECUREADERTORELAYMAP cmd = new ECUREADERTORELAYMAP(controllerObject);

				cmd.wSiteNumber = controllerObject.Config.Address;

				// No relays are set, so the reader is sent an empty relay map.
				cmd.bReaderNumber = (byte)item.DeviceAddress;

				await this.SendPacket(cmd);

				// update DeviceMap
				await SetUpdateDevice(item.ObjectID, Common.ObjectType.DCDElevatorCar, true);
			}
		}

		private Task GetStatus(CommandMessageEx cmndMsg)
		{
			return cmndMsg.RequestDeviceStatus(cmndMsg.ObjectID, cmndMsg.ObjectType, true);
		}

		private async Task FirmwareDownload(CommandMessageEx cmndMsg)
		{
			int EcuAdress = deviceMap.iAccess2Millennium(cmndMsg.ObjectID, cmndMsg.ObjectType);
			if (EcuAdress < 0)
				throw new DCDObjectException("Ecd is disabled");

			// With UseEECU set this subtracts 100, so 195 becomes 95; otherwise the number is kept
			// as is.
			EcuAdress = controllerObject.EcuMap.EcdNumber2EcuNumber(EcuAdress);

			byte[] firmwareImage = null;
			if (cmndMsg.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.FirmwareImage))
				firmwareImage = (byte[])cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.FirmwareImage];

			await controllerObject.FirmwareDownload(cmndMsg, (byte)EcuAdress, firmwareImage);
		}
	
	}
}
