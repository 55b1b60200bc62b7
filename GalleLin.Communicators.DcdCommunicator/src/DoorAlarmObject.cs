/*
 * Builds and sends one alarm-setup packet covering a door's alarm points to its controller, and
 * handles shunt and unshunt commands for single alarms. Shunt state sits in a static dictionary
 * that all instances share, guarded by a static async reader-writer lock. Shunt and Unshunt edit
 * that dictionary and then re-download the door, and Download reads it to give each shunted alarm
 * time period 0. Create loads the door's alarm set through Init and drops any shunt entries for
 * those alarms. ProcessCommand reloads the alarm set from the event's origin ID before it
 * dispatches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.DCD;
using static GalleLin.Common.EventStateValue.DCDDoorAlarm;
using GalleLin.Communicators.DcdCommunicator.Driver;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.DcdCommunicator
{
    class DoorAlarmObject : DCDObject
    {
        IList<DCDDoorAlarm> AlarmSet;
        int DoorID;
        /// <summary>
        /// Only the presence of a key matters: Download checks ContainsKey, and Unshunt and Create
        /// remove the key, so the stored value is never read.
        /// </summary>
        static Dictionary<int, int> shuntedAlarms = new Dictionary<int, int>(); // Alarm Set ID
        static AsyncReaderWriterLock shuntedAlarmsLock = new AsyncReaderWriterLock();

        public static async Task<DoorAlarmObject> Create(ControllerObject controllerObject, int DoorID)
        {
            DoorAlarmObject alarmObject = new DoorAlarmObject(controllerObject);
            await alarmObject.Init(DoorID);

            // Any shunt recorded for this door's alarms before the object was created is cleared
            // here, so a new object starts with all of its alarms unshunted.
            shuntedAlarmsLock.EnterWriteLock();
            foreach (var item in alarmObject.AlarmSet)
            {
                shuntedAlarms.Remove(item.ID);
            }
            shuntedAlarmsLock.ExitWriteLock();

            return alarmObject;
        }

        async Task Init(int DoorID)
        {
            // AlarmSet must be loaded before Download, GetAlarmNumber or SetRelayAlarm runs,
            // because each of them reads it.
            AlarmSet = await sqlAccess.DCDDoorAlarms_GetListAsync(DoorID: DoorID);
            this.DoorID = DoorID;
        }

        public DoorAlarmObject(ControllerObject controllerObject)
            : base(controllerObject)
        {
        }

        async public Task Download(CommandMessageEx cmndMsg, DoorAlarmMode mode)
        {
            this.cmndMsg = cmndMsg;

            var doorAlarm = new SENDALARMSETUP(controllerObject);

            doorAlarm.wSiteNumber  = controllerObject.Config.Address;
            doorAlarm.bDeviceNumber = (byte)deviceMap.iAccess2Millennium(DoorID, ObjectType.DCDDoor);
            // Any nonzero supervise mode needs the door device to be at least version "1C" and
            // device 127 to be at least "0V". Otherwise an exception is thrown before any packet
            // is sent.
            if (mode != 0)
            {

                if ((controllerObject.CompareDeviceVersion(doorAlarm.bDeviceNumber, "1C") < 0)
                    || (controllerObject.CompareDeviceVersion(127, "0V") < 0))
                {
                    throw new Exception(string.Format("Door ID {0} support only 1-4 Alarms", DoorID));
                }
            }

            doorAlarm.bSuperviseState = mode;

            foreach (DCDDoorAlarm item in AlarmSet)
            {
                byte AlarmNumber = item.Number;
                byte Shunt = item.ShuntDelay;

                // The mapped ignore period is overwritten with 0 when the alarm's ID is in the
                // shared shunt dictionary. The read lock is held only for that check.
                byte ShuntTimePeriodID = timePeriodMap.TimePeroidID2HardwareID(item.IgnoreTimePeriodID);
                shuntedAlarmsLock.EnterReadLock();
                if (shuntedAlarms.ContainsKey(item.ID))
                    ShuntTimePeriodID = 0;// shunted
                shuntedAlarmsLock.ExitReadLock();

                // Alarm numbers outside 1 to 7 are skipped. If two alarms share a number, the one
                // that comes later in AlarmSet overwrites the earlier one.
                switch (AlarmNumber)
                {
                    case 1:
                        doorAlarm.bTimezone1 = ShuntTimePeriodID;
                        doorAlarm.bTime1 = Shunt;
                        break;
                    case 2:
                        doorAlarm.bTimezone2 = ShuntTimePeriodID;
                        doorAlarm.bTime2 = Shunt;
                        break;
                    case 3:
                        doorAlarm.bTimezone3 = ShuntTimePeriodID;
                        doorAlarm.bTime3 = Shunt;
                        break;
                    case 4:
                        doorAlarm.bTimezone4 = ShuntTimePeriodID;
                        doorAlarm.bTime4 = Shunt;
                        break;
                    case 5:
                        doorAlarm.bTimezone5 = ShuntTimePeriodID;
                        doorAlarm.bTime5 = Shunt;
                        break;
                    case 6:
                        doorAlarm.bTimezone6 = ShuntTimePeriodID;
                        doorAlarm.bTime6 = Shunt;
                        break;
                    case 7:
                        doorAlarm.bTimezone7 = ShuntTimePeriodID;
                        doorAlarm.bTime7 = Shunt;
                        // Only alarm 7 can set the door-propped time, and only when its point mode
                        // is door-ajar; in that case the value comes from AjarTime.
                        if (item.AlarmPointMode == AlarmPointMode.DoorAjarAlarm)
                            doorAlarm.DoorPropped = item.AjarTime;
                        break;
                }
            }

            // The packet is sent once for the whole set. Each alarm's device record is updated
            // after that, and then devices that were removed from this controller's map are
            // updated.
            await SendPacket(doorAlarm);

            foreach (DCDDoorAlarm item in AlarmSet)
            {
                await SetUpdateDevice(DoorID, ObjectType.DCDDoor, item.ID, ObjectType.DCDDoorAlarm);
            }

            await deleteUnusedAlarms();
        }

        public int GetAlarmNumber(int ObjectID)
        {
            var item = AlarmSet.FirstOrDefault(item => item.ID == ObjectID);
            // A missing ID throws instead of returning a default number, so callers such as
            // SetRelayAlarm stop at the first unknown alarm.
            if (item == null)
                throw new Exception($"AlarmObject.Download: Unknown alarmID {ObjectID} for DoorID {this.DoorID}");
            return item.Number;

        }

        async Task Download()
        {
            // The door's alarm mode is read fresh from the database each time. First throws if no
            // door matches this door and controller pair.
            DoorAlarmMode mode = (await sqlAccess.DCDDoors_GetListAsync(DoorID: DoorID, ControllerID: controllerObject.ID)).First().AlarmMode;
            await Download(cmndMsg, mode);
        }

        async public Task SetRelayAlarm(SENDACCESSPOINTRELAYS cmd)
        {
            var Relays = await sqlAccess.DCDDoorRelayActiveAlarms_GetListAsync(DoorID);

            foreach (var item in Relays)
            {
                int alarmID = item.AlarmID;
                // An AlarmID of 0 or less maps to 0, which sets the door-ajar flag. A positive ID
                // is looked up in AlarmSet; for example, an ID whose alarm has Number 3 sets
                // bInputAlarm3.
                int alarm = alarmID > 0 ? GetAlarmNumber(alarmID) : 0;
                
                switch (alarm)
                {
                    case 1:
                        cmd.bInputAlarm1 = true; break;
                    case 2:
                        cmd.bInputAlarm2 = true; break;
                    case 3:
                        cmd.bInputAlarm3 = true; break;
                    case 4:
                        cmd.bInputAlarm4 = true; break;
                    case 5:
                        cmd.bInputAlarm5 = true; break;
                    case 6:
                        cmd.bInputAlarm6 = true; break;
                    case 7:
                        cmd.bInputAlarm7 = true; break;
                    case 0:
                        cmd.bInputDoorAjar = true; break;
                }
            }
        }

        async public override Task ProcessCommand(CommandMessageEx cmndMsg)
        {
            this.cmndMsg = cmndMsg;
            cmndMsg.eventMessage.Time = DateTime.Now;

            // AlarmSet and DoorID are loaded from the event's origin ID. Shunt and Unshunt later
            // replace DoorID with the owner of the command's object.
            await Init(cmndMsg.eventMessage.OriginID);

            switch (cmndMsg.CommandID)
            {
                case HardwareCommands.Input_Shunt:
                    cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_Shunt);
                    await Shunt();
                    break;

                case HardwareCommands.Input_Clear_Shunt:
                    cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_Unshunt);
                    await Unshunt();
                    break;

                default:
                    await Task.FromResult(0);
                    break;
            }
        }

        private async Task Shunt()
        {
            shuntedAlarmsLock.EnterWriteLock();
            // The key is the command's object ID, which Download compares against each alarm's ID.
            shuntedAlarms[cmndMsg.ObjectID] = 1;
            shuntedAlarmsLock.ExitWriteLock();

            // The owning item of the commanded object gives the door. Download then rereads the
            // alarm mode and resends the whole alarm set, not only this alarm.
            DoorID = deviceMap.GetOwnerItemByObjectId(cmndMsg.ObjectID, cmndMsg.ObjectType).ObjectID;
            await Download();
        }

        private async Task Unshunt()
        {
            shuntedAlarmsLock.EnterWriteLock();
            shuntedAlarms.Remove(cmndMsg.ObjectID);
            shuntedAlarmsLock.ExitWriteLock();

            DoorID = deviceMap.GetOwnerItemByObjectId(cmndMsg.ObjectID, cmndMsg.ObjectType).ObjectID;
            await Download();
        }

        Task deleteUnusedAlarms()
        {
            // Updates for all removed alarm devices run concurrently, and the returned task
            // completes only when every one of them has finished.
            return Task.WhenAll(
                    deviceMap.GetRemovedDeviceList(controllerObject.ID, ObjectType.DCDDoorAlarm).Select(item => deviceMap.Update(controllerObject.ID, item.ObjectID, item.ObjectTypeID)).ToArray()
            );
        }

    }
}
