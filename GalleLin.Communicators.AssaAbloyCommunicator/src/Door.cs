/*
 * Mirrors the door rows stored in the database for one controller onto that controller's hardware,
 * and carries out per-door control commands. ProcessDownload compares the database list from
 * GetToDownloadList with the controller's entries in DeviceMap. Doors no longer in the database
 * are stripped from hardware authorizations and access-point modes. Added, changed and, on a full
 * download, unchanged doors get their configuration through Modify. Each outcome is recorded in
 * DeviceMap and reported through dsr.Event, then the work passes to
 * DoorAccessPointMode.ProcessDownload. Pulse, Unlock, Lock, Reset, LockDown, UnLockDown and Reload
 * each resolve the door's address, make one call on dsr.clientAccessControl and bracket it with
 * status events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.AssaAbloyWrapper.AccessControl;
using GalleLin.Common;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    /// <summary>
    /// Has no fields of its own; every method works only on the Dsr passed in, the shared DeviceMap
    /// and the SQL provider.
    /// </summary>
    class Door
    {
        /// <summary>
        /// Snapshot of one database door row, with Address already resolved to a hardware address,
        /// used as the unit of work for a download.
        /// </summary>
        public class Item
        {
            public int ID;
            public string Name;
            /// <summary>
            /// Not stored on the door row: GetToDownloadList copies it from the address mapped to
            /// the door's reader, so a door and its reader share one address.
            /// </summary>
            public string Address;
            public int ShuntTime;
            public int UnlockTime;
            public int AlternateUnlockTime;
            public bool SecuredRxHeld;
            public bool SecuredAjar;
            public bool SecuredForced;
            public bool SecuredNormal;
            public bool SecuredAccessGranted;
            public bool SecuredAccessDenied;
            public bool PassageRxHeld;
            public bool PassageAjar;
            public bool PassageNormal;
            public int SecondCredentialTimeout;
            public int AntiTailgateDelay;
            public int InvalideCredentialLockout;
            public int LockoutDuration;
            /// <summary>
            /// Compared against DeviceMap's Downloaded time by ModifyDoorComparer when deciding
            /// whether a mapped door counts as changed.
            /// </summary>
            public DateTime Updated;

            /// <summary>
            /// Produces the text stored in the success lists, e.g. ID 12, Name "Front", Address
            /// "x1" gives "12:Front:x1".
            /// </summary>
            public override string ToString()
            {
                return ID.ToString() + ":" + Name + ":" + Address;
            }
        }

        /// <summary>
        /// Equality rule for (door ID, timestamp) pairs used when splitting mapped doors into
        /// changed and unchanged.
        /// </summary>
        private class ModifyDoorComparer : IEqualityComparer<Tuple<int, DateTime>>
        {
            public bool Equals(Tuple<int, DateTime> x, Tuple<int, DateTime> y)
            {
                // Equal only when the IDs match and the first timestamp is not earlier than the
                // second. The test is not symmetric: (5, 10:05) equals (5, 10:00), but (5, 10:00)
                // does not equal (5, 10:05).
                return (x.Item1 == y.Item1) && (x.Item2 >= y.Item2);
            }

            public int GetHashCode(Tuple<int, DateTime> obj)
            {
                // Hashes the ID alone so pairs with the same ID and different timestamps fall in
                // the same bucket and reach Equals; hashing the timestamp too would keep such
                // pairs apart.
                return obj.Item1.GetHashCode();
            }
        }


        /// <summary>
        /// Performs the steps in a fixed order: delete, add, update, then redownload only when full
        /// is true. Map reload, the access-point-mode download and the final status event follow.
        /// Each door's failure is caught on its own, so one bad door does not stop the rest. Add,
        /// update and redownload failures are collected in errorList, and a non-empty list turns
        /// the final event into DownloadError.
        /// </summary>
        public static void ProcessDownload(CommandMessage cmd, Dsr dsr, bool full)
        {
            // Stays "" unless an add, update or redownload failure, or the access-point-mode step,
            // appends to it. The result check at the end relies on that empty value.
            string errorList = "";
            EventMessage eMsgObj = dsr.Event;

            try
            {
                // What the controller is recorded as holding, per DeviceMap.
                IEnumerable<DeviceMap.Item> mapController_ListDoor = DeviceMap.GetList(dsr.ID, ObjectType.AssaAbloyDoor);
                // What the database says the controller should hold. The query is deferred, so
                // each enumeration below re-reads it.
                IEnumerable<Item> controller_ListDoor = GetToDownloadList(dsr);

                //To Remove
                IEnumerable<DeviceMap.Item> toDelete = mapController_ListDoor.Except(controller_ListDoor, a => a.ID, b => b.ID);

                //To Add
                IEnumerable<Item> toAdd = controller_ListDoor.Except(mapController_ListDoor, a => a.ID, b => b.ID);

                // Doors present on both sides, keyed by ID; they are split next into changed and
                // unchanged.
                IEnumerable<Item> toModifyUnique = controller_ListDoor.Intersect(mapController_ListDoor, a => a.ID, b => b.ID);
                // Pairs each door's Updated time with the map's Downloaded time. A door leaves
                // this set when ModifyDoorComparer finds a match, so its membership depends
                // entirely on that comparer.
                IEnumerable<Item> toModify = toModifyUnique.Except(mapController_ListDoor, a => Tuple.Create(a.ID, a.Updated), b => Tuple.Create(b.ID, b.Downloaded), new ModifyDoorComparer());

                // The mapped doors that were not classed as changed; they are pushed again only on
                // a full download.
                IEnumerable<Item> toReDownload = toModifyUnique.Except(toModify, a => a.ID, b => b.ID);

                List<string> deleteListSuccess = new List<string>();
                List<string> addListSuccess = new List<string>();
                List<string> updateListSuccess = new List<string>();
                List<string> reDownloadListSuccess = new List<string>();

                // Start as empty arrays so the delete loop always has non-null collections. The
                // hardware is queried only when at least one door is to be deleted.
                Authorization[] mapHardwareAccessLevel = new Authorization[] { };
                AccessPointMode[] mapHardwareDoorAccessPointMode = new AccessPointMode[] { };
                if (toDelete.Count() != 0)
                {
                    string[] a1 = dsr.clientAccessControl.getAuthorizationIds();
                    mapHardwareAccessLevel = dsr.clientAccessControl.findAuthorizations(a1);
                    string[] a2 = dsr.clientAccessControl.getAccessPointModeIds();
                    mapHardwareDoorAccessPointMode = dsr.clientAccessControl.findAccessPointModes(a2);
                }

                // Delete
                foreach (var v in toDelete)
                {
                    try
                    {
                        // Runs before the map entry is removed; if it throws, the door stays in
                        // DeviceMap and is a delete candidate again next time.
                        RemoveFromAllDoorAccessPointMode(dsr, v.Address, mapHardwareAccessLevel, mapHardwareDoorAccessPointMode);

                        DeviceMap.Remove(dsr.ID, v.ID, ObjectType.AssaAbloyDoor);

                        // Unlinks the reader from the deleted door by setting DoorID to -1. Modify
                        // later sets it back to a real door ID.
                        var rdMapItem = dsr.mapReader.Find(v.Address);
                        if (rdMapItem != null)
                        {
                            rdMapItem.DoorID = -1;
                        }

                        // A delete failure is only logged in the catch below. It is not appended
                        // to errorList, so on its own it does not turn the final status into
                        // DownloadError.
                        deleteListSuccess.Add(v.ID + ":" + v.Address);
                    }
                    catch (Exception ex)
                    {
                        dsr.DebugLogger.WriteError("Door.Delete(): Controller {0}, Door {1}", ex, dsr.ID, v.ID);
                    }
                }

                // Add
                foreach (var v in toAdd)
                {
                    try
                    {
                        // Throws when no reader is mapped at v.Address. The catch then skips
                        // DeviceMap.Update, so the door remains an add candidate on the next
                        // download.
                        Modify(dsr, v);

                        DeviceMap.Update(dsr.ID, v.ID, ObjectType.AssaAbloyDoor, v.Address);

                        // One DownloadItem event per door, sent only after both the hardware push
                        // and the map update have succeeded.
                        eMsgObj.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadItem, "", v.Name);
                        addListSuccess.Add(v.ToString());
                    }
                    catch (Exception ex)
                    {
                        // The same text is appended to errorList, written to the log and sent as
                        // an ErrorItem event naming the door.
                        string errormsg = string.Format("Door.Add(): Controller {0}, Door {1}, Name {2}, Error {3}", dsr.ID, v.ID, v.Name, ex.Message);
                        errorList = Util.AppenLine(errorList, errormsg);
                        dsr.DebugLogger.WriteError(errormsg, ex);
                        eMsgObj.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.ErrorItem, errormsg, v.Name);
                    }
                }

                // Update
                foreach (var v in toModify)
                {
                    try
                    {
                        Modify(dsr, v);

                        DeviceMap.Update(dsr.ID, v.ID, ObjectType.AssaAbloyDoor, v.Address);

                        eMsgObj.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadItem, "", v.Name);
                        updateListSuccess.Add(v.ToString());
                    }
                    catch (Exception ex)
                    {
                        string errormsg = string.Format("Door.Modify(): Controller {0}, Door {1}, Name {2}, Error {3}", dsr.ID, v.ID, v.Name, ex.Message);
                        errorList = Util.AppenLine(errorList, errormsg);
                        dsr.DebugLogger.WriteError(errormsg, ex);
                        eMsgObj.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.ErrorItem, errormsg, v.Name);
                    }
                }

                // Redownload
                if (full == true)
                {
                    // Only when full is true; otherwise unchanged doors are not touched at all.
                    foreach (var v in toReDownload)
                    {
                        try
                        {
                            // A door-typed command with a non-zero ObjectID limits redownload to
                            // that one door. For example, ObjectID 7 skips every door except ID 7,
                            // while ObjectID 0 or any other object type redownloads them all.
                            if((cmd.ObjectType == ObjectType.AssaAbloyDoor) && (cmd.ObjectID != 0) && (cmd.ObjectID != v.ID))
                            {
                                continue;
                            }

                            Modify(dsr, v);

                            DeviceMap.Update(dsr.ID, v.ID, ObjectType.AssaAbloyDoor, v.Address);

                            eMsgObj.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadItem, "", v.Name);
                            reDownloadListSuccess.Add(v.ToString());
                        }
                        catch (Exception ex)
                        {
                            string errormsg = string.Format("Door.Redownload(): Controller {0}, Door {1}, Name {2}, Error {3}", dsr.ID, v.ID, v.Name, ex.Message);
                            errorList = Util.AppenLine(errorList, errormsg);
                            dsr.DebugLogger.WriteError(errormsg, ex);
                            eMsgObj.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.ErrorItem, errormsg, v.Name);
                        }
                    }
                }

                // Summarises the four success lists for the info log; failures appear only in
                // errorList and the error log.
                string detail = Util.GetDetail(deleteListSuccess, addListSuccess, updateListSuccess, reDownloadListSuccess);
                dsr.DebugLogger.WriteInfo("Door.ProcessDownload(): " + detail);

                // Runs after every DeviceMap.Remove and Update above, so the controller's cached
                // door map reflects this download.
                dsr.mapDevice.Reload(ObjectType.AssaAbloyDoor);

                // Its Error text joins errorList, and its ProcessedAll count can trigger the
                // completion events below.
                DownloadResult doorAccessPointMode = DoorAccessPointMode.ProcessDownload(cmd, dsr, full);
                errorList = Util.AppenLine(errorList, doorAccessPointMode.Error);

                // Result
                if (errorList == "")
                {
                    // With no errors, completion is announced only when something changed, the
                    // access-point-mode step processed items, or this was a full download. An
                    // incremental run with nothing to do sends no final event.
                    if ((toAdd.Count() != 0) || (toDelete.Count() != 0) || (toModify.Count() != 0) || (doorAccessPointMode.ProcessedAll != 0) || (full == true))
                    {
                        eMsgObj.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.InService, "", "");
                        eMsgObj.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadCompleted, "", "");
                    }
                }
                else
                {
                    // errorList carries every collected failure message, one appended per line.
                    eMsgObj.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadError, errorList, "");
                }
            }
            catch (Exception ex)
            {
                // Reached only for failures outside the per-door catches, such as the list queries
                // or the hardware lookups. That single error message becomes the DownloadError
                // text.
                dsr.DebugLogger.WriteError("Door.ProcessDownload(): Command:{0}", ex, cmd);
                eMsgObj.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadError, ex.Message, "");
            }
        }

        static IEnumerable<Item> GetToDownloadList(Dsr dsr)
        {
            var provider = AssaAbloyCommunicator.Instance.SqlAccess;
            // Returns a deferred projection: the SQL call happens when the caller first enumerates
            // the result, and again on each further enumeration.
            return provider.AssaAbloyDoors_GetList(controllerID: dsr.ID).Select(v => new Item()
            {
                ID = v.ID,
                Name = v.Name,
                Address = dsr.mapDevice.FindAddress(ObjectType.AssaAbloyReader, v.ReaderID),
                ShuntTime = v.ShuntTime,
                UnlockTime = v.UnlockTime,
                AlternateUnlockTime = v.AlternateUnlockTime,
                SecuredRxHeld = v.SecuredRxHeld,
                SecuredAjar = v.SecuredAjar,
                SecuredForced = v.SecuredForced,
                SecuredNormal = v.SecuredNormal,
                SecuredAccessGranted = v.SecuredAccessGranted,
                SecuredAccessDenied = v.SecuredAccessDenied,
                PassageRxHeld = v.PassageRxHeld,
                PassageAjar = v.PassageAjar,
                PassageNormal = v.PassageNormal,
                SecondCredentialTimeout = v.SecondCredentialTimeout,
                AntiTailgateDelay = v.AntiTailgateDelay,
                InvalideCredentialLockout = v.InvalideCredentialLockout,
                LockoutDuration = v.LockoutDuration,
                Updated = v.DateUpdate
            });
        }

        /// <summary>
        /// Pushes one door's configuration to the reader at door.Address as three device-specific
        /// commands sent one after another. If a command throws, the commands already sent stay
        /// applied and the exception goes to the caller.
        /// </summary>
        static void Modify(Dsr dsr, Item door)
        {
            // The door is reached through its reader's map entry; a missing entry is an error that
            // the caller reports for this door.
            var mapReader = dsr.mapReader.Find(door.Address);
            if (mapReader == null)
            {
                throw new Exception(string.Format("Cannot find address for door {0} on Controller {1}", door.ID, dsr.ID));
            }
            // The link to the door is recorded even when nothing is sent below.
            mapReader.DoorID = door.ID;
            // An unconfirmed reader gets no commands, but the method returns normally, so the
            // caller still updates DeviceMap and reports the door as downloaded.
            if (mapReader.Confirmed == false)
            {
                return;
            }

            // First command: the unlock, alternate unlock and shunt times, each built by
            // SpecificCommand from the door's values.
            var dsc = new DeviceSpecificCommandType();
            dsc.commandName = "SETCONFIGPARAM";

            var cp = new CommandPayload();
            cp.Items.Add(SpecificCommand.GetDoorUnlockDuration(door.UnlockTime));
            cp.Items.Add(SpecificCommand.GetExtendedDoorUnlockDuration(door.AlternateUnlockTime));
            cp.Items.Add(SpecificCommand.GetAjar(door.ShuntTime));

            dsc.commandPayload = Util.SerializeToXmlElement(cp);
            dsr.clientAccessControl.deviceSpecificCommand(door.Address /** SetConfigParam Door Control and Shunt Timeouts **/, dsc);

            dsc = new DeviceSpecificCommandType();
            dsc.commandName = "ALARMCONFIG";

            // Second command: six alarm entries, each with its own fixed ID. Every entry's value
            // is the integer form of a flag combination built from the door's boolean settings.
            var ap = new AlarmPayload();
            {
                var a = new Alarm();
                a.ID = 9;
                // Starts at None and ORs in Secured and/or Passage. For example, SecuredRxHeld
                // true and PassageRxHeld false give (int)AlarmModeType.Secured; both false give
                // (int)None.
                AlarmModeType svalue = AlarmModeType.None;
                if (door.SecuredRxHeld) svalue |= AlarmModeType.Secured;
                if (door.PassageRxHeld) svalue |= AlarmModeType.Passage;
                a.Value = ((int)svalue).ToString();
                ap.Items.Add(a);
            }
            {
                var a = new Alarm();
                a.ID = 7;
                AlarmModeType svalue = AlarmModeType.None;
                if (door.SecuredAjar) svalue |= AlarmModeType.Secured;
                if (door.PassageAjar) svalue |= AlarmModeType.Passage;
                a.Value = ((int)svalue).ToString();
                ap.Items.Add(a);
            }
            {
                var a = new Alarm();
                a.ID = 3;
                AlarmModeType svalue = AlarmModeType.None;
                if (door.SecuredNormal) svalue |= AlarmModeType.Secured;
                if (door.PassageNormal) svalue |= AlarmModeType.Passage;
                a.Value = ((int)svalue).ToString();
                ap.Items.Add(a);
            }
            {
                // This entry and the two after it read only a Secured setting, so their value is
                // either None or Secured.
                var a = new Alarm();
                a.ID = 4;
                AlarmModeType svalue = AlarmModeType.None;
                if (door.SecuredForced) svalue |= AlarmModeType.Secured;
                a.Value = ((int)svalue).ToString();
                ap.Items.Add(a);
            }
            {
                var a = new Alarm();
                a.ID = 1;
                AlarmModeType svalue = AlarmModeType.None;
                if (door.SecuredAccessGranted) svalue |= AlarmModeType.Secured;
                a.Value = ((int)svalue).ToString();
                ap.Items.Add(a);
            }
            {
                var a = new Alarm();
                a.ID = 2;
                AlarmModeType svalue = AlarmModeType.None;
                if (door.SecuredAccessDenied) svalue |= AlarmModeType.Secured;
                a.Value = ((int)svalue).ToString();
                ap.Items.Add(a);
            }

            dsc.commandPayload = Util.SerializeToXmlElement(ap);
            dsr.clientAccessControl.deviceSpecificCommand(door.Address, dsc);

            // Third command: four U8 configuration items. Each takes its door's int value
            // converted with ToString, with no range check in this method.
            dsc = new DeviceSpecificCommandType();
            dsc.commandName = "SETCONFIGPARAM";

            cp = new CommandPayload();
            {
                var ci = new ConfigItem();
                ci.Command = 0x4C; //SCC 
                ci.Param = new ParamValue();
                ci.Param.Type = "U8";
                ci.Param.Value = door.SecondCredentialTimeout.ToString();
                cp.Items.Add(ci);
            }
            {
                var ci = new ConfigItem();
                ci.Command = 0x4D; //SCC 
                ci.Param = new ParamValue();
                ci.Param.Type = "U8";
                ci.Param.Value = door.InvalideCredentialLockout.ToString();
                cp.Items.Add(ci);
            }
            {
                var ci = new ConfigItem();
                ci.Command = 0x4E; //SCC 
                ci.Param = new ParamValue();
                ci.Param.Type = "U8";
                ci.Param.Value = door.LockoutDuration.ToString();
                cp.Items.Add(ci);
            }
            {
                var ci = new ConfigItem();
                ci.Command = 0xA4; //SCC 
                ci.Param = new ParamValue();
                ci.Param.Type = "U8";
                ci.Param.Value = door.AntiTailgateDelay.ToString();
                cp.Items.Add(ci);
            }

            dsc.commandPayload = Util.SerializeToXmlElement(cp);
            dsr.clientAccessControl.deviceSpecificCommand(door.Address, dsc);
        }

        /// <summary>
        /// Reads the door row again from the database for its UnlockTime instead of using the
        /// cached download data. The pulse length is therefore the current database value.
        /// </summary>
        public static void Pulse(CommandMessage cmd, Dsr dsr)
        {
            EventMessage eMsgObj = dsr.Event;

            try
            {
                int doorID = cmd.ObjectID;

                var DoorAddress = dsr.mapDevice.FindAddress(ObjectType.AssaAbloyDoor, doorID);
                // A lookup result equal to Guid.Empty's string form is treated as "no mapped
                // address". An Error event is sent and no hardware call is made.
                if (DoorAddress == Guid.Empty.ToString())
                {
                    string str = string.Format("Cannot find address for door {0} on Controller {1}", doorID, dsr.ID);
                    eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.Error, str);
                    dsr.DebugLogger.WriteError("Door.Pulse(): " + str);
                    return;
                }

                // Queries by door ID and takes the first row; no row means an Error event and no
                // pulse.
                var door = AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyDoors_GetList(id: doorID).FirstOrDefault();
                if (door == null)
                {
                    string str = string.Format("Cannot find door {0} in db on Controller {1}", doorID, dsr.ID);
                    eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.Error, str);
                    dsr.DebugLogger.WriteError("Door.Pulse(): " + str);
                    return;
                }

                int unlockTime = door.UnlockTime;
                
                // PulseStarted goes out before the hardware call. If pulseOpen throws, the catch
                // sends Error after PulseStarted and PulseCompleted is never sent.
                eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.PulseStarted, "");
                dsr.clientAccessControl.pulseOpen(DoorAddress.ToString(), unlockTime);
                eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.PulseCompleted, "");
            }
            catch (Exception ex)
            {
                dsr.DebugLogger.WriteError("Door.Pulse():", ex);
                eMsgObj.Door.Send(cmd.ObjectID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.Error, ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as Pulse without the database read. UnlockStarted is sent only once an
        /// address is found, and UnlockCompleted only if unlock returns without throwing.
        /// </summary>
        public static void Unlock(CommandMessage cmd, Dsr dsr)
        {
            EventMessage eMsgObj = dsr.Event;

            try
            {
                int doorID = cmd.ObjectID;

                var DoorAddress = dsr.mapDevice.FindAddress(ObjectType.AssaAbloyDoor, doorID);
                if (DoorAddress == Guid.Empty.ToString())
                {
                    string str = string.Format("Cannot find address for door {0} on Controller {1}", doorID, dsr.ID);
                    eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.UnlockError, str);
                    dsr.DebugLogger.WriteError("Door.Unlock(): " + str);
                    return;
                }

                eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.UnlockStarted, "");
                dsr.clientAccessControl.unlock(DoorAddress.ToString());
                eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.UnlockCompleted, "");
            }
            catch (Exception ex)
            {
                dsr.DebugLogger.WriteError("Door.Unlock():", ex);
                eMsgObj.Door.Send(cmd.ObjectID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.UnlockError, ex.Message);
            }
        }

        /// <summary>
        /// Mirrors Unlock with the lock call and the Lock status values.
        /// </summary>
        public static void Lock(CommandMessage cmd, Dsr dsr)
        {
            EventMessage eMsgObj = dsr.Event;

            try
            {
                int doorID = cmd.ObjectID;

                var DoorAddress = dsr.mapDevice.FindAddress(ObjectType.AssaAbloyDoor, doorID);
                if (DoorAddress == Guid.Empty.ToString())
                {
                    string str = string.Format("Cannot find address for door {0} on Controller {1}", doorID, dsr.ID);
                    eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.LockError, str);
                    dsr.DebugLogger.WriteError("Door.Lock(): " + str);
                    return;
                }

                eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.LockStarted, "");
                dsr.clientAccessControl.@lock(DoorAddress.ToString());
                eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.LockCompleted, "");
            }
            catch (Exception ex)
            {
                dsr.DebugLogger.WriteError("Door.Lock():", ex);
                eMsgObj.Door.Send(cmd.ObjectID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.LockError, ex.Message);
            }
        }

        /// <summary>
        /// Mirrors Unlock with the reset call and the Reset status values.
        /// </summary>
        public static void Reset(CommandMessage cmd, Dsr dsr)
        {
            EventMessage eMsgObj = dsr.Event;

            try
            {
                int doorID = cmd.ObjectID;

                var DoorAddress = dsr.mapDevice.FindAddress(ObjectType.AssaAbloyDoor, doorID);
                if (DoorAddress == Guid.Empty.ToString())
                {
                    string str = string.Format("Cannot find address for door {0} on Controller {1}", doorID, dsr.ID);
                    eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.ResetError, str);
                    dsr.DebugLogger.WriteError("Door.Reset(): " + str);
                    return;
                }

                eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.ResetStarted, "");
                dsr.clientAccessControl.reset(DoorAddress.ToString());
                eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.ResetCompleted, "");
            }
            catch (Exception ex)
            {
                dsr.DebugLogger.WriteError("Door.Reset():", ex);
                eMsgObj.Door.Send(cmd.ObjectID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.ResetError, ex.Message);
            }
        }

        /// <summary>
        /// Writes config item 0x53 with BOOL "1" to the door address. UnLockDown sends the same
        /// item with "0".
        /// </summary>
        public static void LockDown(CommandMessage cmd, Dsr dsr)
        {
            EventMessage eMsgObj = dsr.Event;

            try
            {
                int doorID = cmd.ObjectID;
                // Unlike Unlock, the Started event is sent before the address lookup, so a missing
                // address produces LockDownStarted followed by LockDownError.
                eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.LockDownStarted, "");

                var DoorAddress = dsr.mapDevice.FindAddress(ObjectType.AssaAbloyDoor, doorID);
                if (DoorAddress == Guid.Empty.ToString())
                {
                    string str = string.Format("Cannot find address for door {0} on Controller {1}", doorID, dsr.ID);
                    eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.LockDownError, str);
                    dsr.DebugLogger.WriteError("Door.LockDown(): " + str);
                    return;
                }

                var dsc = new DeviceSpecificCommandType();
                dsc.commandName = "SETCONFIGPARAM";

                var cp = new CommandPayload();
                {
                    var ci = new ConfigItem();
                    ci.Command = 0x53; //SCC 
                    ci.Param = new ParamValue();
                    ci.Param.Type = "BOOL";
                    ci.Param.Value = "1";
                    cp.Items.Add(ci);
                }

                dsc.commandPayload = Util.SerializeToXmlElement(cp);
                dsr.clientAccessControl.deviceSpecificCommand(DoorAddress, dsc);

                eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.LockDownCompleted, "");
            }
            catch (Exception ex)
            {
                dsr.DebugLogger.WriteError("Door.LockDown():", ex);
                eMsgObj.Door.Send(cmd.ObjectID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.LockDownError, ex.Message);
            }
        }

        /// <summary>
        /// Counterpart of LockDown: same SETCONFIGPARAM item, value "0", and the same early Started
        /// event.
        /// </summary>
        public static void UnLockDown(CommandMessage cmd, Dsr dsr)
        {
            EventMessage eMsgObj = dsr.Event;

            try
            {
                int doorID = cmd.ObjectID;
                eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.UnLockDownStarted, "");

                var DoorAddress = dsr.mapDevice.FindAddress(ObjectType.AssaAbloyDoor, doorID);
                if (DoorAddress == Guid.Empty.ToString())
                {
                    string str = string.Format("Cannot find address for door {0} on Controller {1}", doorID, dsr.ID);
                    eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.UnLockDownError, str);
                    dsr.DebugLogger.WriteError("Door.UnLockDown(): " + str);
                    return;
                }

                var dsc = new DeviceSpecificCommandType();
                dsc.commandName = "SETCONFIGPARAM";

                var cp = new CommandPayload();
                {
                    var ci = new ConfigItem();
                    ci.Command = 0x53; //SCC 
                    ci.Param = new ParamValue();
                    ci.Param.Type = "BOOL";
                    ci.Param.Value = "0";
                    cp.Items.Add(ci);
                }

                dsc.commandPayload = Util.SerializeToXmlElement(cp);
                dsr.clientAccessControl.deviceSpecificCommand(DoorAddress, dsc);

                eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.UnLockDownCompleted, "");
            }
            catch (Exception ex)
            {
                dsr.DebugLogger.WriteError("Door.UnLockDown():", ex);
                eMsgObj.Door.Send(cmd.ObjectID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.UnLockDownError, ex.Message);
            }
        }

        /// <summary>
        /// Asks the controller to reload provisioning data for the door's access point, passing a
        /// fresh DsrUUID. As in LockDown, ReloadDataStarted precedes the address check.
        /// </summary>
        public static void Reload(CommandMessage cmd, Dsr dsr)
        {
            EventMessage eMsgObj = dsr.Event;
            try
            {
                int doorID = cmd.ObjectID;

                eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.ReloadDataStarted, "");

                var DoorAddress = dsr.mapDevice.FindAddress(ObjectType.AssaAbloyDoor, doorID);
                if (DoorAddress == Guid.Empty.ToString())
                {
                    string str = string.Format("Cannot find address for door {0} on Controller {1}", doorID, dsr.ID);
                    eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.ReloadDataError, str);
                    dsr.DebugLogger.WriteError("Door.Reload(): " + str);
                    return;
                }

                dsr.clientAccessControl.reloadAccessPointProvisioningData(DoorAddress, new DsrUUID());
                eMsgObj.Door.Send(doorID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.ReloadDataCompleted, "");
            }
            catch (Exception ex)
            {
                dsr.DebugLogger.WriteError("Door.Reload():", ex);
                eMsgObj.Door.Send(cmd.ObjectID, cmd, EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs.ReloadDataError, ex.Message);
            }
        }

        /// <summary>
        /// Detaches one access-point address from every hardware authorization and access-point
        /// mode that lists it. Each match is changed with its own controller call, so an exception
        /// leaves earlier changes in place.
        /// </summary>
        static void RemoveFromAllDoorAccessPointMode(Dsr dsr, string address, IEnumerable<Authorization> mapHardwareAccessLevel, IEnumerable<AccessPointMode> mapHardwareDoorAccessPointMode)
        {
            foreach (var a in mapHardwareAccessLevel)
            {
                // The null-conditional skips authorizations whose accessPointId array is null.
                // FirstOrDefault returns null when the address is absent, so only listed
                // authorizations are changed.
                if (a.accessPointId?.FirstOrDefault(v => v == address) != null)
                {
                    dsr.clientAccessControl.removeAccessPointsFromAuthorization(new string[] { address.ToString() },
                                                                                a.id.ToString(),
                                                                                new DsrUUID());
                }
            }

            foreach (var a in mapHardwareDoorAccessPointMode)
            {
                if (a.accessPointIds?.FirstOrDefault(v => v == address) != null)
                {
                    // Rebuilds the mode's list without the address, e.g. ["A","B"] minus "A" gives
                    // ["B"], dropping every copy of it. The change is made on the fetched object,
                    // which is then sent back whole.
                    a.accessPointIds = a.accessPointIds.Where(v => v != address).ToArray();

                    // Sends the entire modified mode, so any other field of the fetched object is
                    // written back as it was read.
                    dsr.clientAccessControl.modifyAccessPointMode(a, new DsrUUID());
                }
            }
        }
    }
}
