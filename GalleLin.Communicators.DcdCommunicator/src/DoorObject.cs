/*
 * Turns door commands for one DCD controller into driver packets and database updates.
 * ProcessCommand stores the message in the shared cmndMsg field, sets the event time and state
 * value, and dispatches to a handler. Download handlers wrap a per-door download (events, alarms,
 * relays, reader) with holiday, time-period, access-level and cardholder downloads. Override,
 * unlock, forgive and lockdown handlers map the door ID to a hardware address, reject address 255
 * and skip sending when NETDCD.2 support is disabled. Handlers read the cmndMsg and alarmObject
 * fields, so cmndMsg must be set first, and alarmObject must belong to the door being downloaded.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.IO;
using GalleLin.Common;
using GalleLin.Communicators.DcdCommunicator.Driver;
using GalleLin.DataProvider.Models.MillenniumNet;
using Microsoft.Extensions.Logging;
using SCUConfigurationUtility;
using static GalleLin.Common.EventStateValue.DCDSite;
using GalleLin.ServerCommon;
using static GalleLin.Common.EventStateValue.DCDDoor;
using static GalleLin.Common.EventStateValue.Cardholder;
using GalleLin.Common.DCD;
using ControlStatus = GalleLin.Common.EventStateValue.DCDDoor.ControlStatus;

namespace GalleLin.Communicators.DcdCommunicator
{
   class DoorObject : DCDObject
   {
      /// <summary>
      /// Shared text for the NETDCD.2 branches: it is written as the door's device status and also
      /// added to the command's additional info.
      /// </summary>
      private const string NETDCD2Msg = "NETDCD.2 protocol extension is not supported";

      /// <summary>
      /// Door-specific alarm helper, replaced for each door by download and by SetLockdown.
      /// downloadEvent reads alarm numbers from it and downloadRelay may call it, so it must be
      /// created for the same door before either runs.
      /// </summary>
      DoorAlarmObject alarmObject;
      /// <summary>
      /// Selects how downloadRelay fills the first relay. Off and ToggleOff send the configured
      /// schedule, On and Conditional send lockdown modes, and ToggleOn sends the toggle schedule.
      /// </summary>
      enum LockdownMode { Off, On, Conditional, ToggleOn, ToggleOff };

      public DoorObject(ControllerObject controllerObject) : base(controllerObject)
      {
      }

      /// <summary>
      /// Unknown command IDs reach the default branch, which only leaves the stored message and the
      /// event time set. DownloadCard passes the message to the cardholder object without setting a
      /// state value.
      /// </summary>
      public override async Task ProcessCommand(CommandMessageEx cmndMsg)
      {
         // Stored before dispatch because every handler reads the field instead of taking the
         // message as a parameter.
         this.cmndMsg = cmndMsg;
         // Uses local time here. FENRIVEXMomentary(Card) turns cmndMsg.Time into controller time
         // separately.
         cmndMsg.eventMessage.Time = DateTime.Now;

         switch (cmndMsg.CommandID)
         {
            // DownloadDoor, DownloadAlarms and DownloadHolLev all run IncrementalDownload and
            // differ only in the reported status. IncrementalDownload checks for DownloadAlarms
            // itself and then downloads doors only.
            case HardwareCommands.DownloadDoor:
               cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.DUS_Incremental);
               await IncrementalDownload();
               break;
            case HardwareCommands.FullDownload:
               cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.DUS_Full);
               await FullDownload(cmndMsg);
               break;
            case HardwareCommands.DownloadAlarms:
               cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.DUS_Alarms);
               await IncrementalDownload();
               break;
            case HardwareCommands.DownloadHolLev:
               cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.DUS_Holidays);
               await IncrementalDownload();
               break;
            case HardwareCommands.DownloadCard:
               await controllerObject.Cardholder.ProcessCommand(cmndMsg);
               break;
            case HardwareCommands.DoorStatus:
               cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.DUS_DoorStatus);
               await GetStatus();
               break;
            case HardwareCommands.FirmwareDownload:
               cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.DUS_DoorFirmware);
               await FirmwareDownload();
               break;
            // Mode None makes SetOverride default to 0 hours, while Unlock and Lock default to 24
            // unless the message carries an OverrideTime.
            case HardwareCommands.Door_Normal:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_Normal);
               await SetOverride(OVERRIDE.OverrideMode.None, OVERRIDE.Relay.Primary);
               break;
            case HardwareCommands.Door_Unlock:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_Unlock);
               await SetOverride(OVERRIDE.OverrideMode.Unlocked, OVERRIDE.Relay.Primary);
               break;
            case HardwareCommands.Door_Lock:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_Lock);
               await SetOverride(OVERRIDE.OverrideMode.Locked, OVERRIDE.Relay.Primary);
               break;
            case HardwareCommands.Door_SecondaryNormal:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_SecondaryNormal);
               await SetOverride(OVERRIDE.OverrideMode.None, OVERRIDE.Relay.Secondary);
               break;
            case HardwareCommands.Door_SecondaryUnlock:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_SecondaryUnlock);
               await SetOverride(OVERRIDE.OverrideMode.Unlocked, OVERRIDE.Relay.Secondary);
               break;
            case HardwareCommands.Door_SecondaryLock:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_SecondaryLock);
               await SetOverride(OVERRIDE.OverrideMode.Locked, OVERRIDE.Relay.Secondary);
               break;
            case HardwareCommands.Door_Momentary:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_Momentary);
               await Momentary();
               break;
            case HardwareCommands.Door_Forgive_APB:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_ForgiveAPB);
               await ForgiveAPB();
               break;
            case HardwareCommands.Door_Lockdown:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_Lockdown);
               await Lockdown();
               break;
            case HardwareCommands.Door_ConditionalLockdown:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_ConditionalLockdown);
               await ConditionalLockdown();
               break;
            case HardwareCommands.Door_UnLockdown:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_UnLockdown);
               await UnLockdown();
               break;
            case HardwareCommands.Door_ToggleOn:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_ToggleOn);
               await ToggleOn();
               break;
            case HardwareCommands.Door_ToggleOff:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_ToggleOff);
               await ToggleOff();
               break;
            case HardwareCommands.Enable_Emergency_Mode:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_Enable_Emergency_Mode);
               await SetEmergencyMode(true);
               break;
            case HardwareCommands.Disable_Emergency_Mode:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_Disable_Emergency_Mode);
               await SetEmergencyMode(false);
               break;
            // The three FENRIVEX commands share one handler and differ only in the state value put
            // on the event.
            case HardwareCommands.FENRIVEX_Momentary:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_FENRIVEX_Momentary);
               await FENRIVEXMomentary();
               break;
            case HardwareCommands.FENRIVEXDoorMomentialApprove:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.DCS_FENRIVEXDoorMomentialApprove);
               await FENRIVEXMomentary();
               break;
            case HardwareCommands.FENRIVEXDoorMomentialRequestToExit:
               cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.DCS_FENRIVEXDoorMomentialRequestToExit);
               await FENRIVEXMomentary();
               break;
            default:
               break;
         }
      }

      /// <summary>
      /// Full processes every door returned by the query. Incremental skips doors the device map
      /// does not mark as updated, and skips the query when no door is marked.
      /// </summary>
      enum Mode { Full, Incremental };

      /// <summary>
      /// For a specific object the order is holidays, time periods, controller clock, doors, access
      /// levels and cardholders. Doors are sent after the time periods their relays reference and
      /// before the access levels. With ObjectID 0 only the door packets are sent.
      /// </summary>
      public async Task FullDownload(CommandMessageEx cmndMsg)
      {
         await controllerObject.SetDeviceMap(false, cmndMsg);
         // As a public entry point this method can run without ProcessCommand, so it stores the
         // message for download and the helpers that read the field.
         this.cmndMsg = cmndMsg;
         if (cmndMsg.ObjectID > 0)
         {
            if (DcdCommunicator.Instance.IsDisableNETDcd2Support(cmndMsg.ObjectID, ObjectType.DCDDoor))
            {
               // With NETDCD.2 disabled nothing is downloaded. The door gets the status text, a
               // Starting event is sent, and the text is logged at Debug level.
               await new DeviceStatus(controllerObject).WriteDeviceStatus(cmndMsg.ObjectID, ObjectType.DCDDoor, NETDCD2Msg, false);
               await cmndMsg.SendEvent(EventType.Starting);
               cmndMsg.AdditionalInfo.Append(LogLevel.Debug, NETDCD2Msg);
            }
            else
            {
               await controllerObject.HolidayMap.FullDownload(cmndMsg);
               await controllerObject.TimePeriodsMap.FullDownload(cmndMsg);
               controllerObject.SetDateTime(false);
               // download reports whether any processed door has a reader. The reader check waits
               // until cardholders are downloaded.
               bool checkReader = await download(Mode.Full);
               await controllerObject.AccessLevelMap.FullDownload(cmndMsg);
               await controllerObject.Cardholder.FullDownload(cmndMsg, false);
               if (checkReader)
               {
                  await new DeviceStatus(controllerObject).CheckDoorReader(cmndMsg.ObjectID);
               }
            }
         }
         else
         {
            await download(Mode.Full);
         }
      }

      /// <summary>
      /// An IDList parameter marks a card-specific request, so the cardholder object handles the
      /// whole command and no door data is sent.
      /// </summary>
      async Task IncrementalDownload()
      {
         if (cmndMsg.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.IDList))
         {
            await controllerObject.Cardholder.ProcessCommand(cmndMsg);
            return;
         }
         await controllerObject.SetDeviceMap(false, cmndMsg);
         // DownloadAlarms, or a message with no object ID, takes the else branch and downloads
         // doors only. A specific door that the device map does not mark as updated gets nothing.
         if ((cmndMsg.ObjectID > 0) && (cmndMsg.CommandID != HardwareCommands.DownloadAlarms))
         {
            if (DcdCommunicator.Instance.IsDisableNETDcd2Support(cmndMsg.ObjectID, ObjectType.DCDDoor))
            {
               await new DeviceStatus(controllerObject).WriteDeviceStatus(cmndMsg.ObjectID, ObjectType.DCDDoor, NETDCD2Msg, false);
               await cmndMsg.SendEvent(EventType.Starting);
               cmndMsg.AdditionalInfo.Append(LogLevel.Debug, NETDCD2Msg);
            }
            else if (deviceMap.IsDeviceUpdated(cmndMsg.ObjectID, ObjectType.DCDDoor))
            {
               await controllerObject.HolidayMap.IncrementalDownload(cmndMsg);
               await controllerObject.TimePeriodsMap.IncrementalDownload(cmndMsg);
               controllerObject.SetDateTime(false);
               await download(Mode.Incremental);
               await controllerObject.AccessLevelMap.IncrementalDownload(cmndMsg);
               await controllerObject.Cardholder.IncrementalDownload(cmndMsg);
            }
         }
         else
         {
            await download(Mode.Incremental);
         }
      }

      /// <summary>
      /// Checks run in order: a disabled door (address 255), firmware below "2A", then, when the
      /// controller does not connect to the host, a door that is one of the SCU's own A/B doors.
      /// Each failure throws DCDObjectException before any firmware is read.
      /// </summary>
      private async Task FirmwareDownload()
      {
         byte Address = (byte)deviceMap.iAccess2Millennium(cmndMsg.ObjectID, cmndMsg.ObjectType);
         if (Address == 255)
         {
            throw new DCDObjectException("Door is disabled");
         }
         if (controllerObject.CompareDeviceVersion(Address, "2A") < 0)
         {
            throw new DCDObjectException("Door not support firmware download");
         }
         byte[] buffer;
         if (!controllerObject.Config.ControllerToHost)
         {
            // Only IPv4 addresses of the configured host are considered, and the first one is
            // searched.
            ScuController scu = await ScuController.Search(Dns.GetHostAddresses(controllerObject.Config.IpAddress).Where((a) => (a.AddressFamily == AddressFamily.InterNetwork)).FirstOrDefault());
            if (scu != null && (scu.DoorA_Address == Address || scu.DoorB_Address == Address))
            {
               throw new DCDObjectException("Door is internal");
            }
         }
         if (cmndMsg.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.DownloadFilePath))
         {
            // The value under this key is cast straight to a byte array and used as the firmware
            // image.
            buffer = (byte[])(cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.DownloadFilePath]);
         }
         else
         {
            // The relative file name resolves against the process working directory, and
            // File.ReadAllBytes throws if the file is absent.
            buffer = File.ReadAllBytes("dcd.elf.s19");
         }
         await controllerObject.FirmwareDownload(cmndMsg, Address, buffer);
      }

      /// <summary>
      /// Asks for the live status of the object the current command targets. Override and lockdown
      /// handlers call it after sending so the new state is reported.
      /// </summary>
      private Task GetStatus()
      {
         return cmndMsg.RequestDeviceStatus(cmndMsg.ObjectID, cmndMsg.ObjectType, true);
      }

      /// <summary>
      /// Removed doors are pruned from the device map first, even when the incremental check below
      /// returns early. Offline doors get an "Offline" status, and NETDCD.2-disabled doors get a
      /// status, an event and an Error-level note. Every other door gets events, alarms, relays,
      /// reader setup, and then the updated flag.
      /// </summary>
      private async Task<bool> download(Mode mode)
      {
         await deleteUnusedDoors();
         bool checkReader = false;
         // With nothing marked as updated, the incremental path returns false without querying the
         // database.
         if ((mode == Mode.Incremental) && !deviceMap.IsAnyDeviceUpdated(controllerObject.ID, ObjectType.DCDDoor))
         {
            return checkReader;
         }
         // A command aimed at a nonzero DCD door limits the query to that door. Any other object
         // type or ID 0 loads every door of this controller.
         foreach (DCDDoor doorRow in await sqlAccess.DCDDoors_GetListAsync(
                  cmndMsg.ObjectType == ObjectType.DCDDoor && cmndMsg.ObjectID != 0 ? cmndMsg.ObjectID : default(int?),
                  null, controllerObject.ID))
         {
            int DoorID = doorRow.ID;
            if ((mode != Mode.Incremental) || deviceMap.IsDeviceUpdated(DoorID, ObjectType.DCDDoor))
            {
               if (!doorRow.OnLine)
               {
                  await new DeviceStatus(controllerObject).WriteDeviceStatus(DoorID, ObjectType.DCDDoor, "Offline", false);
               }
               else if (DcdCommunicator.Instance.IsDisableNETDcd2Support(DoorID, ObjectType.DCDDoor))
               {
                  await new DeviceStatus(controllerObject).WriteDeviceStatus(DoorID, ObjectType.DCDDoor, NETDCD2Msg, false);
                  await cmndMsg.SendEvent(EventType.Starting);
                  cmndMsg.AdditionalInfo.Append(LogLevel.Error, NETDCD2Msg);
               }
               else
               {
                  // Created before downloadEvent because that method reads alarm numbers from the
                  // new object.
                  alarmObject = await DoorAlarmObject.Create(controllerObject, DoorID);
                  await downloadEvent(doorRow);
                  await alarmObject.Download(cmndMsg, doorRow.AlarmMode);
                  if (doorRow.ReaderType != ReaderType.None)
                  {
                     checkReader = true;
                  }
                  // Off sends the configured first-relay mode and schedule rather than a lockdown
                  // mode.
                  await downloadRelay(doorRow, LockdownMode.Off);
                  await new ReaderObject(controllerObject).Download(cmndMsg, doorRow, ReaderObject.Mode.Door);
                  // Called with true only here, after all four packets for the door were sent. The
                  // command handlers call it with false.
                  await SetUpdateDevice(DoorID, ObjectType.DCDDoor, true);
               }
            }
         }
         return checkReader;
      }

      /// <summary>
      /// The exit door ID is mapped to a hardware address, and an ID of 0 or less becomes 255. Each
      /// configured event row sets one flag in bEvents, and a few fixed flags are always added
      /// before the packet is sent.
      /// </summary>
      private async Task downloadEvent(DCDDoor doorRow)
      {
         DEVICEEVENTS cmd = new DEVICEEVENTS(controllerObject);
         cmd.wSiteNumber = controllerObject.Config.Address;
         cmd.bDeviceNumber = doorRow.Address;
         cmd.bAntipassbackMode = doorRow.AntiPassbackMode;
         cmd.bAntipassbackTimeoutMinutes = doorRow.ExitDoorMinutes;

         int i = doorRow.ExitDoor;
         if (i <= 0)
         {
            i = 255;
         }
         else
         {
            i = deviceMap.iAccess2Millennium(i, ObjectType.DCDDoor);
         }
         cmd.bDeviceNumberExit = (byte)i;

         foreach (DCDDoorEvent doorEventRow in await sqlAccess.DCDDoorEvents_GetListAsync(doorRow.ID))
         {
            int AlarmID = doorEventRow.AlarmID.GetValueOrDefault();
            DoorEventType evenTypeId = doorEventRow.EventTypeID;
            string alarmID = evenTypeId.ToString();
            // The alarm number is appended to the event type name. For example, a type named Foo
            // with alarm number 2 is looked up as Foo2.
            if (AlarmID != 0)
            {
               alarmID += alarmObject.GetAlarmNumber(AlarmID);
            }
            // Enum.Parse is case-sensitive and throws ArgumentException when no Driver.EventType
            // member has the built name. The parsed value is then used as the index into bEvents.
            byte bval = (byte)Enum.Parse(typeof(Driver.EventType), alarmID);
            cmd.bEvents[bval] = true;
         }
         // Events 23 and 24 are set for every door regardless of its rows, and event 10 is set
         // only for hard anti-passback.
         cmd.bEvents[23] = true;
         cmd.bEvents[24] = true;
         if (cmd.bAntipassbackMode == DoorAntiPassbackMode.HardAntiPassback)
         {
            cmd.bEvents[10] = true;
         }
         await SendPacket(cmd);
      }

      /// <summary>
      /// The first relay depends on lockdownMode. The second relay, the REX history period and the
      /// REX relay behaviour come from the door row and firmware versions. The toggle status is
      /// saved only after the packet is sent without throwing.
      /// </summary>
      private async Task downloadRelay(DCDDoor doorRow, LockdownMode lockdownMode)
      {
         SENDACCESSPOINTRELAYS cmd = new SENDACCESSPOINTRELAYS(controllerObject);
         cmd.wSiteNumber = controllerObject.Config.Address;
         cmd.bAccessPointNumber = doorRow.Address;
         cmd.bElevatorRelay = false;

         // The status stays NoEvent for ToggleOn and ToggleOff, so the toggle status is written
         // to the database only for Off, On and Conditional.
         ToggleStatus.ValueIDs status = ToggleStatus.ValueIDs.NoEvent;
         switch (lockdownMode)
         {
            case LockdownMode.Off:
            case LockdownMode.ToggleOff:
               // Off and ToggleOff both restore the configured schedule, but only Off sets the
               // Regular status.
               if (lockdownMode == LockdownMode.Off)
               {
                  status = ToggleStatus.ValueIDs.Regular;
               }
               cmd.bTimezone1 = timePeriodMap.TimePeroidID2HardwareID(doorRow.FirstRelayActivationTimePeriod);
               cmd.bMode1 = doorRow.FirstRelayMode;
               break;
            case LockdownMode.On:
               // At firmware "1M" or later a dedicated lockdown mode is used and bTimezone1 is
               // left unset. Older firmware gets the Locked mode with period 255.
               if (controllerObject.CompareDeviceVersion(cmd.bAccessPointNumber, "1M") >= 0)
               {
                  cmd.bMode1 = FirstRelayMode.LockdownOverride;
               }
               else
               {
                  cmd.bMode1 = FirstRelayMode.Locked;
                  cmd.bTimezone1 = (byte)255;
               }
               status = ToggleStatus.ValueIDs.Lock;
               break;
            case LockdownMode.Conditional:
               if (controllerObject.CompareDeviceVersion(cmd.bAccessPointNumber, "1M") >= 0)
               {
                  cmd.bMode1 = FirstRelayMode.ConditionalLockdown;
               }
               else
               {
                  // Throws before any packet is sent, so older firmware keeps its current relay
                  // setup.
                  throw new DCDObjectException("Firmware not support Conditional Lockdown command");
               }
               status = ToggleStatus.ValueIDs.Lock;
               break;
            // ToggleOn takes its schedule from ToggleTimePeriod, and its status stays NoEvent.
            case LockdownMode.ToggleOn:
               cmd.bMode1 = FirstRelayMode.ToggleOn;
               cmd.bTimezone1 = timePeriodMap.TimePeroidID2HardwareID(doorRow.ToggleTimePeriod);
               break;
            default:
               break;
         }

         // The activation seconds are sent unchanged in every mode, lockdown included.
         cmd.bTime1 = doorRow.FirstRelayActiveSeconds;

         cmd.bTimezone2 = timePeriodMap.TimePeroidID2HardwareID(doorRow.SecondRelayActivationTimePeriod);
         cmd.bMode2 = doorRow.SecondRelayMode;
         cmd.bTime2 = doorRow.SecondRelayActiveSeconds;
         if (doorRow.SendRequestToExit)
         {
            cmd.bTimezoneREXHistory = timePeriodMap.TimePeroidID2HardwareID(doorRow.SendRequestToExitTimePeriod);
         }
         else
         {
            cmd.bTimezoneREXHistory = 255;
         }
         cmd.bTimezoneAll = 255;
         // a is whether REX fires the first relay, and b the second; below "6F.003" b copies a. On
         // newer firmware, neither relay gives a shunt mode chosen by ShuntType, and exactly one
         // relay gives a single-relay mode. Both relays keep BothRelayActivation. For example,
         // a=false and b=true at "6F.017" with OnRelease gives
         // SecondRelayActivationShuntOnRelease.
         cmd.bProhibitRelayOnREX = SENDACCESSPOINTRELAYS.RexMode.BothRelayActivation;
         bool a = doorRow.RexActiveFirstRelay;
         bool b = a;
         if (controllerObject.CompareDeviceVersion(cmd.bAccessPointNumber, "6F.003") >= 0)
         {
            b = doorRow.AllowSecondRelay;
         }
         bool c = a || b;
         // Besides the door's own version, the newer REX modes also need device address 127 at
         // "0V" or later. Otherwise only the no-relay case changes, to ShuntOnRelease.
         if (controllerObject.CompareDeviceVersion(cmd.bAccessPointNumber, "1C") >= 0 &&
            controllerObject.CompareDeviceVersion(127, "0V") >= 0)
         {
            if (!c)
            {
               cmd.bProhibitRelayOnREX = (doorRow.ShuntType == ShuntType.OnActivation ? SENDACCESSPOINTRELAYS.RexMode.ShuntOnActivation : SENDACCESSPOINTRELAYS.RexMode.ShuntOnRelease);
            }
            else if (a != b)
            {
               cmd.bProhibitRelayOnREX = (a ? SENDACCESSPOINTRELAYS.RexMode.FirstRelayActivationNoShuntOnRelease : SENDACCESSPOINTRELAYS.RexMode.SecondRelayActivationNoShunt);
               if (b && controllerObject.CompareDeviceVersion(cmd.bAccessPointNumber, "6F.017") >= 0 &&
                  doorRow.ShuntType == ShuntType.OnRelease)
               {
                  cmd.bProhibitRelayOnREX = SENDACCESSPOINTRELAYS.RexMode.SecondRelayActivationShuntOnRelease;
               }
            }
         }
         else
         {
            if (!c)
            {
               cmd.bProhibitRelayOnREX = SENDACCESSPOINTRELAYS.RexMode.ShuntOnRelease;
            }
         }
         cmd.bInputDoorAjar = false;
         // Alarm inputs are added only when the second relay monitors an alarm switch. This step
         // relies on alarmObject having been created for this door.
         if ((cmd.bMode2 == SecondRelayMode.InvertedAlarmSwitchMonitored) ||
             (cmd.bMode2 == SecondRelayMode.AlarmSwitchMonitored))
         {
            await alarmObject.SetRelayAlarm(cmd);
         }
         await SendPacket(cmd);

         // Only doors in toggle mode get a database status, and only for Off (Regular), On or
         // Conditional (Lock).
         if (doorRow.ToggleMode && (status != ToggleStatus.ValueIDs.NoEvent))
         {
            ToggleStatus toggleStatus = new ToggleStatus(status);
            int doorId = doorRow.ID;
            await sqlAccess.ObjectStatus_UpdateAsync(doorId, toggleStatus.StateID, ObjectType.DCDDoor,
               Convert.ToInt16(toggleStatus.ValueID));
         }
      }

      /// <summary>
      /// Only the device map is updated here, one entry per removed door of this controller. No
      /// packets are sent to the hardware.
      /// </summary>
      private async Task deleteUnusedDoors()
      {
         List<DeviceMapItem> list = deviceMap.GetRemovedDeviceList(controllerObject.ID, ObjectType.DCDDoor);
         foreach (var item in list)
         {
            await deviceMap.Update(controllerObject.ID, item.ObjectID, item.ObjectTypeID);
         }
      }

      /// <summary>
      /// Sends four packets that blank the given address: all event flags off, relays set to no
      /// device, alarm setup zeroed, and no reader. The address is cast to byte, so only values 0
      /// to 255 reach the packets unchanged. The message is stored because SendPacket may read the
      /// field.
      /// </summary>
      public async Task DeleteDoor(CommandMessageEx cmndMsg, int deviceAddress)
      {
         this.cmndMsg = cmndMsg;
         DEVICEEVENTS devicesEvents = new DEVICEEVENTS(controllerObject);
         devicesEvents.wSiteNumber = controllerObject.Config.Address;
         devicesEvents.bDeviceNumber = (byte)deviceAddress;
         devicesEvents.bAntipassbackMode = DoorAntiPassbackMode.None;
         devicesEvents.bAntipassbackTimeoutMinutes = 0;
         devicesEvents.bDeviceNumberExit = 255;

         // Clears every flag, including 23 and 24, which downloadEvent always sets.
         for (int i = 0; i < devicesEvents.bEvents.Length; i++)
         {
            devicesEvents.bEvents[i] = false;
         }
         await SendPacket(devicesEvents);

         SENDACCESSPOINTRELAYS relays = new SENDACCESSPOINTRELAYS(controllerObject);
         relays.wSiteNumber = controllerObject.Config.Address;
         relays.bAccessPointNumber = (byte)deviceAddress;
         relays.bElevatorRelay = false;
         relays.bTimezone1 = 255;
         relays.bMode1 = 0;
         relays.bTime1 = 0;
         relays.bTimezone2 = 255;
         relays.bMode2 = SecondRelayMode.NoDevice;
         relays.bTime2 = 0;
         relays.bProhibitRelayOnREX = SENDACCESSPOINTRELAYS.RexMode.BothRelayActivation;
         relays.bInputDoorAjar = false;
         relays.bTimezoneREXHistory = 0;
         relays.bInputAlarm1 = false;
         relays.bInputAlarm2 = false;
         relays.bInputAlarm3 = false;
         relays.bInputAlarm4 = false;
         relays.bInputAlarm5 = false;
         relays.bInputAlarm6 = false;
         relays.bInputAlarm7 = false;

         await SendPacket(relays);
         SENDALARMSETUP alarm = new SENDALARMSETUP(controllerObject);
         alarm.wSiteNumber = controllerObject.Config.Address;
         alarm.DoorPropped = 0;
         alarm.bDeviceNumber = (byte)deviceAddress;
         alarm.bSuperviseState = DoorAlarmMode.Closed;
         alarm.bTimezone1 = 0;
         alarm.bTime1 = 0;
         alarm.bTimezone2 = 0;
         alarm.bTime2 = 0;
         alarm.bTimezone3 = 0;
         alarm.bTime3 = 0;
         alarm.bTimezone4 = 0;
         alarm.bTime4 = 0;
         alarm.bTimezone5 = 0;
         alarm.bTime5 = 0;
         alarm.bTimezone6 = 0;
         alarm.bTime6 = 0;
         alarm.bTimezone7 = 0;
         alarm.bTime7 = 0;

         await SendPacket(alarm);
         READERSETUP readerSetup = new READERSETUP();
         readerSetup.wSiteNumber = controllerObject.Config.Address;
         readerSetup.bDeviceNumber = (byte)deviceAddress;
         readerSetup.bEnableAuxilaryKeypad = false;
         readerSetup.bInsertReader = false;
         readerSetup.bSignalAB = false;
         readerSetup.bReader = READERSETUP.Signifier.None;
         readerSetup.bFormats = null;
         await SendPacket(readerSetup);
      }

      /// <summary>
      /// The hours default to 0 for None and 24 otherwise, and an OverrideTime parameter replaces
      /// either. Convert.ToByte throws OverflowException outside 0 to 255. The device is flagged
      /// before the disabled and NETDCD.2 checks. After sending, the door status is requested so
      /// the override is reported.
      /// </summary>
      private async Task SetOverride(OVERRIDE.OverrideMode Mode, OVERRIDE.Relay relay)
      {
         byte length = (Mode == OVERRIDE.OverrideMode.None) ? (byte)0 : (byte)24; //for 24 hours;
         if (cmndMsg.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.OverrideTime))
         {
            length = Convert.ToByte(cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.OverrideTime]);
         }
         OVERRIDE cmd = new OVERRIDE();
         cmd.wSiteNumber = controllerObject.Config.Address;
         cmd.bDeviceNumber = (byte)deviceMap.iAccess2Millennium(cmndMsg.ObjectID, ObjectType.DCDDoor);
         cmd.bMode = Mode;
         cmd.bHours = length;
         cmd.bRelay = relay;
         // Runs before the address check, so the flag is set even when the method then throws for
         // a disabled door.
         await SetUpdateDevice(cmndMsg.ObjectID, ObjectType.DCDDoor, false);

         if (cmd.bDeviceNumber == 255)
         {
            throw new DCDObjectException("Door is disabled");
         }
         if (DcdCommunicator.Instance.IsDisableNETDcd2Support(cmndMsg.ObjectID, ObjectType.DCDDoor))
         {
            await new DeviceStatus(controllerObject).WriteDeviceStatus(cmndMsg.ObjectID, ObjectType.DCDDoor, NETDCD2Msg, false);
            await cmndMsg.SendEvent(EventType.Starting);
            cmndMsg.AdditionalInfo.Append(LogLevel.Debug, NETDCD2Msg);
            return;
         }
         await SendPacket(cmd);
         await GetStatus();
      }

      /// <summary>
      /// Sends a remote unlock with the same address and NETDCD.2 checks as SetOverride. Unlike
      /// SetOverride, it does not request the door status afterwards.
      /// </summary>
      private async Task Momentary()
      {
         REMOTEUNLOCK cmd = new REMOTEUNLOCK();
         cmd.wSiteNumber = controllerObject.Config.Address;
         cmd.bDeviceNumber = (byte)deviceMap.iAccess2Millennium(cmndMsg.ObjectID, ObjectType.DCDDoor);
         await SetUpdateDevice(cmndMsg.ObjectID, ObjectType.DCDDoor, false);
         if (cmd.bDeviceNumber == 255)
         {
            throw new DCDObjectException("Door is disable");
         }
         if (DcdCommunicator.Instance.IsDisableNETDcd2Support(cmndMsg.ObjectID, ObjectType.DCDDoor))
         {
            await new DeviceStatus(controllerObject).WriteDeviceStatus(cmndMsg.ObjectID, ObjectType.DCDDoor, NETDCD2Msg, false);
            await cmndMsg.SendEvent(EventType.Starting);
            cmndMsg.AdditionalInfo.Append(LogLevel.Debug, NETDCD2Msg);
            return;
         }
         await SendPacket(cmd);
      }

      /// <summary>
      /// The order of these values matters: a lower value is a better result, and FENRIVEXMomentary
      /// keeps the best one found.
      /// </summary>
      enum FENRIVEXError { Success, InvalidTime, Inactive, Unknown };

      /// <summary>
      /// With exactly one card ID the query is narrowed to that card; otherwise all the
      /// cardholder's cards load and are filtered by the ID list. The best result so far is kept,
      /// and its card number goes on the event. Success unlocks the door, sends an access event and
      /// stops. For example, Inactive then InvalidTime ends with "Invalid time", and an empty list
      /// ends with "Unknown card".
      /// </summary>
      async Task FENRIVEXMomentary()
      {
         int[] cardIDs = (int[])cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.IDList];
         int cardholderID = Convert.ToInt32(cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.CardholderID]);
         FENRIVEXError result = FENRIVEXError.Unknown;
         int? cardID = (cardIDs.Length == 1) ? cardIDs[0] : (int?)null;
         var cards = await sqlAccess.Cards_GetListAsync(cardholderID, cardID: cardID);
         // Set before the clone so the clone can swap them: the access event is about the
         // cardholder and names the door as its origin.
         cmndMsg.eventMessage.OriginID = cardholderID;
         cmndMsg.eventMessage.OriginTypeID = ObjectType.Cardholder;
         foreach (Card cardRow in cards.Where(r => cardIDs.Contains(r.ID)))
         {
            FENRIVEXError error = await FENRIVEXMomentary(cardRow);
            if (error < result)
            {
               cmndMsg.eventMessage.CardNumber = cardRow.EncodedCardNumber;
               cmndMsg.eventMessage.FacilityCode = cardRow.FacilityCode;
               result = error;
               if (result == FENRIVEXError.Success)
               {
                  // The clone is taken before Momentary, so the command event and the access event
                  // stay separate messages.
                  HardwareEventMessage em = cmndMsg.eventMessage.Clone();
                  em.ObjectID = em.OriginID;
                  em.ObjectTypeID = em.OriginTypeID;
                  em.OriginID = cmndMsg.ObjectID;
                  em.OriginTypeID = cmndMsg.ObjectType;
                  em.StateValueID = new AccessStatus(AccessStatus.ValueIDs.DCAA_Access);
                  await Momentary();
                  em.SendEvent();
                  break;
               }
            }
         }
         // Success has no case and falls through without throwing.
         switch (result)
         {
            case FENRIVEXError.InvalidTime:
               throw new DCDObjectException("Invalid time");
            case FENRIVEXError.Inactive:
               throw new DCDObjectException("Card is inactive");
            case FENRIVEXError.Unknown:
               throw new DCDObjectException("Unknown card");
         }
      }

      /// <summary>
      /// A card is active only when its flag is set and ActivationDate &lt;= now &lt;
      /// ExpirationDate in local time, so a card whose expiration equals now is inactive. It then
      /// passes only if at least one of its access-level time periods for this door is active at
      /// the controller time.
      /// </summary>
      async Task<FENRIVEXError> FENRIVEXMomentary(Card cardRow)
      {
         DateTime now = DateTime.Now;
         bool isActive = (cardRow.Active &&
            (cardRow.ActivationDate <= now && now < cardRow.ExpirationDate));
         if (!isActive)
         {
            return FENRIVEXError.Inactive;
         }
         // Uses the command's time converted to controller time, not the local clock reading used
         // for the activity check above.
         DateTime controllerTime = controllerObject.LocalTimeToControllerTime(cmndMsg.Time);
         if ((await sqlAccess.Cards_GetAclTimePeriodListAsync(cardRow.ID,
            cmndMsg.ObjectID, cmndMsg.ObjectType, cmndMsg.HardwareType, AccessLevelObjectType.Door, controllerTime))
            .Where(row => DcdCommunicator.Instance.TimePeriodManager.IsActive(
               row, cmndMsg.HardwareType, controllerTime, controllerObject.Config.TenantID)).Any())
         {
            return FENRIVEXError.Success;
         }
         return FENRIVEXError.InvalidTime;
      }

      /// <summary>
      /// Sends the anti-passback forgive packet after the same address and NETDCD.2 checks as
      /// Momentary. It does not request the status afterwards.
      /// </summary>
      private async Task ForgiveAPB()
      {
         FORGIVE forgive = new FORGIVE();
         forgive.wSiteNumber = controllerObject.Config.Address;
         forgive.bDeviceNumber = (byte)deviceMap.iAccess2Millennium(cmndMsg.ObjectID, ObjectType.DCDDoor);
         await SetUpdateDevice(cmndMsg.ObjectID, ObjectType.DCDDoor, false);
         if (forgive.bDeviceNumber == 255)
         {
            throw new DCDObjectException("Door is disabled");
         }
         if (DcdCommunicator.Instance.IsDisableNETDcd2Support(cmndMsg.ObjectID, ObjectType.DCDDoor))
         {
            await new DeviceStatus(controllerObject).WriteDeviceStatus(cmndMsg.ObjectID, ObjectType.DCDDoor, NETDCD2Msg, false);
            await cmndMsg.SendEvent(EventType.Starting);
            cmndMsg.AdditionalInfo.Append(LogLevel.Debug, NETDCD2Msg);
            return;
         }
         await SendPacket(forgive);
      }

      /// <summary>
      /// The lockdown and toggle commands all go through SetLockdown and differ only in the mode
      /// passed to downloadRelay.
      /// </summary>
      private Task Lockdown()
      {
         return SetLockdown(LockdownMode.On);
      }

      private Task ConditionalLockdown()
      {
         return SetLockdown(LockdownMode.Conditional);
      }

      private Task UnLockdown()
      {
         return SetLockdown(LockdownMode.Off);
      }

      private Task ToggleOn()
      {
         return SetLockdown(LockdownMode.ToggleOn);
      }

      private Task ToggleOff()
      {
         return SetLockdown(LockdownMode.ToggleOff);
      }

      /// <summary>
      /// The flag is stored and the device map reloaded at the command time before the full
      /// download, so the download reads the new setting. Only the targeted door is downloaded when
      /// the message names a nonzero DCD door; otherwise all doors of the controller are.
      /// </summary>
      private async Task SetEmergencyMode(bool enable)
      {
         await sqlAccess.DCDDoorsEmergency_SetModeAsync(cmndMsg.ObjectID, enable);
         await deviceMap.Refresh(cmndMsg.Time);
         await download(Mode.Full);
      }

      /// <summary>
      /// Unlike the other NETDCD.2 branches, this one sets the event's AdditionalInfo text
      /// directly. Each online door row is flagged, gets a relay packet for the mode, and has its
      /// status requested. Offline rows are skipped silently.
      /// </summary>
      async Task SetLockdown(LockdownMode lockdowndMode)
      {
         if (DcdCommunicator.Instance.IsDisableNETDcd2Support(cmndMsg.ObjectID, ObjectType.DCDDoor))
         {
            await new DeviceStatus(controllerObject).WriteDeviceStatus(cmndMsg.ObjectID, ObjectType.DCDDoor, NETDCD2Msg, false);
            await cmndMsg.SendEvent(EventType.Starting);
            cmndMsg.eventMessage.AdditionalInfo = NETDCD2Msg;
            return;
         }

         // The query is narrowed to the command's door on this controller, so an empty result
         // sends nothing and raises no error.
         var doorSet = await sqlAccess.DCDDoors_GetListAsync(cmndMsg.ObjectID, null, controllerObject.ID);
         // Created before the loop because downloadRelay uses it when the second relay monitors an
         // alarm switch.
         alarmObject = await DoorAlarmObject.Create(controllerObject, cmndMsg.ObjectID);
         foreach (DCDDoor doorRow in doorSet)
         {
            if (doorRow.OnLine)
            {
               await SetUpdateDevice(cmndMsg.ObjectID, ObjectType.DCDDoor, false);
               await downloadRelay(doorRow, lockdowndMode);
               await GetStatus();
            }
         }
      }
   }
}
