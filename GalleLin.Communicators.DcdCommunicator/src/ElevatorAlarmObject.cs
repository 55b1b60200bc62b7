/*
 * Downloads an elevator's alarm settings to the controller and handles shunt and unshunt commands
 * for single alarms. The alarm rows are loaded per elevator into AlarmSet, by Create or by
 * ProcessCommand, and must be loaded before Download or GetAlarmNumber runs. Download packs alarms
 * numbered 1 to 4 into one SENDALARMSETUP packet, marks each alarm updated in the device map, then
 * drops removed alarms from the map. Shunt state lives in a static dictionary shared by all
 * instances and guarded by a reader/writer lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Communicators.DcdCommunicator.Driver;

namespace GalleLin.Communicators.DcdCommunicator
{
	class ElevatorAlarmObject : DCDObject
	{
		private IList<GalleLin.DataProvider.Models.MillenniumNet.DCDElevatorAlarm> AlarmSet;
		int ElevatorID;

		/// <summary>
		/// Keys are alarm row IDs; only whether a key is present is ever read, never the stored
		/// value.
		/// </summary>
		private static Dictionary<int, int> shuntedAlarms = new Dictionary<int, int>();
		private static AsyncReaderWriterLock shuntedAlarmsLock = new AsyncReaderWriterLock();

		public ElevatorAlarmObject(ControllerObject controllerObject) : base(controllerObject)
		{
		}

		public static async Task<ElevatorAlarmObject> Create(ControllerObject controllerObject, int ElevatorID)
		{
			ElevatorAlarmObject alarmObject = new ElevatorAlarmObject(controllerObject);
			await alarmObject.Init(ElevatorID);

			// remove any previous shunted alarms that might be left after a failed download
			shuntedAlarmsLock.EnterWriteLock();
			foreach (var row in alarmObject.AlarmSet)
			{
				shuntedAlarms.Remove(row.ID);
			}
			shuntedAlarmsLock.ExitWriteLock();

			return alarmObject;
		}

		public async override Task ProcessCommand(CommandMessageEx cmndMsg)
		{
			this.cmndMsg = cmndMsg;
			cmndMsg.eventMessage.Time = System.DateTime.Now;

			// OriginID is taken as the elevator ID for loading alarms; Shunt and Unshunt then
			// reset ElevatorID from the device map owner of the alarm, without reloading AlarmSet.
			await Init(cmndMsg.eventMessage.OriginID);

			switch (cmndMsg.CommandID)
			{
				case Common.HardwareCommands.Input_Shunt:
					cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDElevatorAlarm.ControlStatus(Common.EventStateValue.DCDElevatorAlarm.ControlStatus.ValueIDs.Command_Shunt);
					await Shunt();
					break;
				case Common.HardwareCommands.Input_Clear_Shunt:
					cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDElevatorAlarm.ControlStatus(Common.EventStateValue.DCDElevatorAlarm.ControlStatus.ValueIDs.Command_Unshunt);
					await Unshunt();
					break;
			}
		}
		public async Task Download(CommandMessageEx cmndMsg)
		{
			this.cmndMsg = cmndMsg;

			// Device Events
			SENDALARMSETUP cmd = new SENDALARMSETUP(controllerObject);
			cmd.wSiteNumber = controllerObject.Config.Address;

			cmd.bDeviceNumber = (byte)deviceMap.iAccess2Millennium(ElevatorID, Common.ObjectType.DCDElevator);

			foreach (var alarmRow in AlarmSet)
			{
				byte alarmNumber = alarmRow.Number;
				byte shuntDelay = alarmRow.ShuntDelay;
				byte iTimePeriodID = timePeriodMap.TimePeroidID2HardwareID(alarmRow.IgnoreTimePeriodID);

				shuntedAlarmsLock.EnterReadLock();
				if (shuntedAlarms.ContainsKey(alarmRow.ID))
				{
					// A shunted alarm is sent with time period 0 in place of its ignore time
					// period.
					iTimePeriodID = 0;
				}
				shuntedAlarmsLock.ExitReadLock();

				// Alarm numbers other than 1 to 4 are skipped, and slots with no matching row are
				// left unset in the packet.
				switch (alarmNumber)
				{
					case 1:
						cmd.bTimezone1 = iTimePeriodID;
						cmd.bTime1 = shuntDelay;
						break;
					case 2:
						cmd.bTimezone2 = iTimePeriodID;
						cmd.bTime2 = shuntDelay;
						break;
					case 3:
						cmd.bTimezone3 = iTimePeriodID;
						cmd.bTime3 = shuntDelay;
						break;
					case 4:
						cmd.bTimezone4 = iTimePeriodID;
						cmd.bTime4 = shuntDelay;
						break;
				}
			}
			await this.SendPacket(cmd);

			// update DeviceMap
			foreach (var item in AlarmSet)
				await SetUpdateDevice(ElevatorID, Common.ObjectType.DCDElevator, item.ID, Common.ObjectType.DCDElevatorAlarm);

			await deleteUnusedAlarms();
		}

		/// <summary>
		/// Used by ElevatorObject to turn an event's alarm ID into the alarm's number; throws when
		/// the ID is not in the loaded AlarmSet.
		/// </summary>
		public int GetAlarmNumber(int ObjectID)
		{
			var alarmRow = AlarmSet.FirstOrDefault(item => item.ID == ObjectID);
			if (alarmRow == null)
				throw new Exception(String.Format("AlarmObject.Download: Unknown alarmID {0} for DoorID {1}", ObjectID, ElevatorID));

			return alarmRow.Number;
		}

		private async Task Shunt()
		{
			shuntedAlarmsLock.EnterWriteLock();
			// Setting the key again is harmless, so a repeated shunt just resends the alarm setup.
			shuntedAlarms[cmndMsg.ObjectID] = 1;
			shuntedAlarmsLock.ExitWriteLock();

			ElevatorID = deviceMap.GetOwnerItemByObjectId(cmndMsg.ObjectID, cmndMsg.ObjectType).ObjectID;
			await Download(cmndMsg);
		}

		private async Task Unshunt()
		{
			shuntedAlarmsLock.EnterWriteLock();
			shuntedAlarms.Remove(cmndMsg.ObjectID);
			shuntedAlarmsLock.ExitWriteLock();

			ElevatorID = deviceMap.GetOwnerItemByObjectId(cmndMsg.ObjectID, cmndMsg.ObjectType).ObjectID;
			await Download(cmndMsg);
		}

		private async Task Init(int ElevatorID)
		{
			AlarmSet = await sqlAccess.DCDElevatorAlarms_GetListAsync(ElevatorID: ElevatorID);
			this.ElevatorID = ElevatorID;
		}

		private Task deleteUnusedAlarms()
		{
			return Task.WhenAll(deviceMap.GetRemovedDeviceList(controllerObject.ID, Common.ObjectType.DCDElevatorAlarm).Select(item => deviceMap.Update(controllerObject.ID, item.ObjectID, item.ObjectTypeID)));
		}
	}
}
