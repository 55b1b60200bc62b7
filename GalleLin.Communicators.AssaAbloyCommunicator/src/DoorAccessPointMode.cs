/*
 * Reconciles the access point modes on one Assa Abloy controller with the modes that the
 * controller's doors in the database require. ProcessDownload reads three sets: the modes
 * currently on the device, the modes recorded locally in DeviceMap, and a wanted list built by
 * GetToDownloadList. It gives each wanted mode the address of a device mode with the same time
 * period and type. It then drops stale map entries, removes unwanted modes, adds and modifies
 * modes through Add, Remove and Modify, and updates DeviceMap after each success. Results are
 * counted in a DownloadResult, and mapDevice is reloaded once all steps are done.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GalleLin.AssaAbloyWrapper.AccessControl;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
using GalleLin.DataProvider.Models.MillenniumNet;

using AccessPointModeType = GalleLin.AssaAbloyWrapper.AccessControl.AccessPointModeType;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    /// <summary>
    /// Stateless; every call works only on the Dsr passed in and on DeviceMap.
    /// </summary>
    static class DoorAccessPointMode
    {
        /// <summary>
        /// One access point mode: its device address, its type, the address of its time period, and
        /// the addresses of the doors it covers. Wanted items start with the empty-Guid string as
        /// Address until a device mode is matched or added.
        /// </summary>
        public class Item
        {
            public string Address;
            public AccessPointModeType Type;
            /// <summary>
            /// A set, so a door listed twice for the same period and type is stored once, and
            /// comparisons through SetEquals ignore order.
            /// </summary>
            public HashSet<string> Doors = new HashSet<string>();
            public string TimePeriod;

            /// <summary>
            /// Used for the add, modify and redownload entries in the log detail, e.g.
            /// "addr:Normal:period" followed by a newline and the comma-joined door addresses.
            /// </summary>
            public override string ToString()
            {
                return $"{this.Address}:{this.Type}:{this.TimePeriod}" + Environment.NewLine + string.Join(",", this.Doors);
            }
        }

        // take a DSR and get any changes from there
        // compile the data and send it to the AA driver
        // return success or fail / log output for later
        public static DownloadResult ProcessDownload(CommandMessage cmd, Dsr dsr, bool full)
        {
            // Counters and Error accumulate across all steps, and r is returned even after the
            // outer catch, so a partial run still reports what succeeded.
            DownloadResult r = new DownloadResult();
            IDsrEvents eventHandler = dsr.Event;

            try
            {
                // Get the things already in AA as strings. The rest of the handling uses strings to keep it generic. Only the time period added needs to create an AA object.
                string[] doorAccessPointModeAddressList = dsr.clientAccessControl.getAccessPointModeIds();
                // Select is deferred, so new Item objects are built on every enumeration of this
                // list, and any change made to them is not kept. A device mode with null
                // accessPointIds gets an empty door set.
                IEnumerable<Item> doorAccessPointModeAAList = dsr.clientAccessControl.findAccessPointModes(doorAccessPointModeAddressList).Select(v => new Item()
                {
                    Address = v.id,
                    Type = v.accessPointModeType,
                    TimePeriod = v.scheduleId,
                    Doors = ((v.accessPointIds == null) ? new HashSet<string>() : new HashSet<string>(from g in v.accessPointIds
                                                                                    select g))
                });

                // found from the map of currently known doorAccessPointModes - doorAccessPointModes we have added/verified to the DSR
                IEnumerable<DeviceMap.Item> doorAccessPointModeDBList = DeviceMap.GetList(dsr.ID, Settings.AssaAbloyHardwareType.DoorAccessPointMode);

                // calculate the list of doorAccessPointModes we need and left join to get any available address info
                IEnumerable<Item> doorAccessPointModeToDownloadList = GetToDownloadList(dsr);

                // join only to get an address if we can
                foreach (Item doorAccessPointMode in doorAccessPointModeToDownloadList)
                {
                    // Wanted items are unique per (time period, type) because _addToModeList
                    // groups them that way. If the device holds two modes with the same pair, only
                    // the first lends its address. The other is not wanted, so it is removed if it
                    // is mapped or if it is absent from the map.
                    Item doorAccessPointModeAA = doorAccessPointModeAAList.FirstOrDefault(v => v.TimePeriod == doorAccessPointMode.TimePeriod && v.Type == doorAccessPointMode.Type);
                    if (doorAccessPointModeAA != null)
                    {
                        // This mutation persists because GetToDownloadList returns a List, unlike
                        // the deferred device list above.
                        doorAccessPointMode.Address = doorAccessPointModeAA.Address;
                    }
                }

                // so we have 3 sets of data
                // DoorAccessPointModeAAList is stuff already exising in assa abloy on the device (from doorAccessPointModeAddressList)
                // doorAccessPointModeDBList is the cached items we have confirmed so far as being added to the device (from DeviceMap)
                // doorAccessPointModeToDownloadList is the set compiled from ALL the doors in the system

                IEnumerable<string> doorAccessPointModeToRemoveAddressList = doorAccessPointModeAAList.Except(doorAccessPointModeDBList, a => a.Address, b => b.Address).Except(doorAccessPointModeToDownloadList, a => a.Address, b => b.Address).Select(v => v.Address);
                // Removal list is the union of two sets: device modes neither in the local map nor
                // held by a wanted mode, and mapped modes no longer wanted. An address in both sets is listed twice and gets
                // two removal attempts.
                doorAccessPointModeToRemoveAddressList = doorAccessPointModeToRemoveAddressList.Concat(doorAccessPointModeDBList.Except(doorAccessPointModeToDownloadList, a => a.Address, b => b.Address).Select(v => v.Address));

                // in the DB but no longer in assa abloy
                IEnumerable<string> doorAccessPointModeToTrashAddressList = doorAccessPointModeDBList.Except(doorAccessPointModeAAList, a => a.Address, b => b.Address).Select(v => v.Address);

                // doorAccessPointModes without an address in AA need to be added
                IEnumerable<Item> doorAccessPointModeToAdd = doorAccessPointModeToDownloadList.Where(v => v.Address == Guid.Empty.ToString());

                // assa doorAccessPointMode we know about from the db that are not in the doorAccessPointModeToDownload list, no need to add the details
                doorAccessPointModeToDownloadList = doorAccessPointModeToDownloadList.Where(v => v.Address != Guid.Empty.ToString());
                // The Where on the previous line is deferred and reads Address each time it runs,
                // including after the add loop below has assigned addresses to new items.
                // Intersect keeps only wanted modes whose address also exists on the device.
                IEnumerable<Item> doorAccessPointModeToModify = doorAccessPointModeToDownloadList.Intersect(doorAccessPointModeAAList, a => a.Address, b => b.Address); // things we know about in AA -- need to do a full inner join on the doorAccessPointMode stuff
                // ModifyDoorAccessPointModeComparer treats a mode as unchanged when its type, time
                // period and door set all match a device mode. Modes left after this Except
                // therefore differ on the device and must be modified.
                IEnumerable<Item> doorAccessPointModeToModify1 = doorAccessPointModeToModify.Except(doorAccessPointModeAAList, new ModifyDoorAccessPointModeComparer());
                // The complement of the previous set by address: modes already correct on the
                // device, which are sent again only when full is set.
                IEnumerable<Item> doorAccessPointModeToModify2 = doorAccessPointModeToModify.Except(doorAccessPointModeToModify1, a => a.Address, b => b.Address);

                // Trash entries alone do not prevent this early return, so stale map entries are
                // only cleaned when some other work exists or full is set.
                if ((doorAccessPointModeToAdd.Count()) == 0
                    && (doorAccessPointModeToRemoveAddressList.Count()) == 0
                    && (doorAccessPointModeToModify1.Count()) == 0
                    && !full)
                {
                    return r;
                }

                // Collected only for the log detail written at the end.
                List<string> removeList = new List<string>();
                List<string> addList = new List<string>();
                List<string> modifyList = new List<string>();
                List<string> redownloadList = new List<string>();

                // remove DoorAccessPointModes that are in the DB, but not in AA -- we removed the doorAccessPointMode from DSR
                foreach (string doorAccessPointModeTrashAddress in doorAccessPointModeToTrashAddressList)
                {
                    // Each entry has its own try so one failure is logged and the loop continues.
                    // Trash entries are already gone from the device, so only the map is updated.
                    try
                    {
                        DeviceMap.Remove(dsr.ID, doorAccessPointModeTrashAddress, Settings.AssaAbloyHardwareType.DoorAccessPointMode);
                        removeList.Add(doorAccessPointModeTrashAddress.ToString());
                        r.Removed++;
                    }
                    catch (Exception ex)
                    {
                        string outputLine = string.Format("DoorAccessPointMode.Trash(): Controller {0}, DoorAccessPointMode {1}", dsr.ID, doorAccessPointModeTrashAddress);
                        r.Error = Util.AppenLine(r.Error, outputLine);
                        dsr.DebugLogger.WriteError(outputLine, ex);
                    }
                }

                // remove doorAccessPointModes that are in AA, but not in our grand set
                foreach (string doorAccessPointModeToRemoveAddress in doorAccessPointModeToRemoveAddressList)
                {
                    try
                    {
                        // The device removal runs before the map removal. If it throws, the map
                        // entry stays and the address becomes a removal candidate again on the
                        // next download.
                        Remove(dsr, doorAccessPointModeToRemoveAddress);
                        DeviceMap.Remove(dsr.ID, doorAccessPointModeToRemoveAddress, Settings.AssaAbloyHardwareType.DoorAccessPointMode);
                        removeList.Add(doorAccessPointModeToRemoveAddress);
                        r.Removed++;
                    }
                    catch (Exception ex)
                    {
                        string outputLine = string.Format("DoorAccessPointMode.Remove(): Controller {0}, DoorAccessPointMode {1}", dsr.ID, doorAccessPointModeToRemoveAddress);
                        r.Error = Util.AppenLine(r.Error, outputLine);
                        dsr.DebugLogger.WriteError(outputLine, ex);
                    }
                }

                // add new doorAccessPointModes
                foreach (Item _doorAccessPointMode in doorAccessPointModeToAdd)
                {
                    try
                    {
                        // Add stores the device-returned address in the item before
                        // DeviceMap.Update records it. This order is needed because the map is
                        // keyed by that address.
                        Add(dsr, _doorAccessPointMode);
                        DeviceMap.Update(dsr.ID, -1, Settings.AssaAbloyHardwareType.DoorAccessPointMode, _doorAccessPointMode.Address);
                        addList.Add(_doorAccessPointMode.ToString());
                        r.Added++;
                    }
                    catch (Exception ex)
                    {
                        string outputLine = string.Format("DoorAccessPointMode.Add(): Controller {0}, DoorAccessPointMode {1}", dsr.ID, _doorAccessPointMode.Address);
                        r.Error = Util.AppenLine(r.Error, outputLine);
                        dsr.DebugLogger.WriteError(outputLine, ex);
                    }
                }

                // modify doorAccessPointModes
                foreach (Item _doorAccessPointMode in doorAccessPointModeToModify1)
                {
                    try
                    {
                        // Modify sends the full mode under its existing address, replacing the
                        // device's type, schedule and door list.
                        Modify(dsr, _doorAccessPointMode);
                        DeviceMap.Update(dsr.ID, -1, Settings.AssaAbloyHardwareType.DoorAccessPointMode, _doorAccessPointMode.Address);
                        modifyList.Add(_doorAccessPointMode.ToString());
                        r.Updated++;
                    }
                    catch (Exception ex)
                    {
                        string outputLine = string.Format("DoorAccessPointMode.Modify(): Controller {0}, DoorAccessPointMode {1}", dsr.ID, _doorAccessPointMode.Address);
                        r.Error = Util.AppenLine(r.Error, outputLine);
                        dsr.DebugLogger.WriteError(outputLine, ex);
                    }
                }

                // redownload doorAccessPointModes
                if (full)
                {
                    // Redownload re-sends modes that already match, counted separately in Fulled.
                    foreach (Item _doorAccessPointMode in doorAccessPointModeToModify2)
                    {
                        try
                        {
                            Modify(dsr, _doorAccessPointMode);
                            DeviceMap.Update(dsr.ID, -1, Settings.AssaAbloyHardwareType.DoorAccessPointMode, _doorAccessPointMode.Address);
                            redownloadList.Add(_doorAccessPointMode.ToString());
                            r.Fulled++;
                        }
                        catch (Exception ex)
                        {
                            string outputLine = string.Format("DoorAccessPointMode.Redownload(): Controller {0}, DoorAccessPointMode {1}", dsr.ID, _doorAccessPointMode.Address);
                            r.Error = Util.AppenLine(r.Error, outputLine);
                            dsr.DebugLogger.WriteError(outputLine, ex);
                        }
                    }
                }

                // Util.GetDetail receives all four lists, including the ones left empty.
                string detail = Util.GetDetail(removeList, addList, modifyList, redownloadList);
                dsr.DebugLogger.WriteInfo("DoorAccessPointMode.ProcessDownload(): " + detail);

                // Reloaded after all writes so later lookups on mapDevice see the added, updated
                // and removed modes.
                dsr.mapDevice.Reload(Settings.AssaAbloyHardwareType.DoorAccessPointMode);
            }
            catch (Exception ex)
            {
                // Reached when the reads above or GetToDownloadList throw, e.g. for a door or time
                // period without a device address. In that case no removal, add or modify is
                // attempted.
                r.Error = Util.AppenLine(r.Error, ex.Message);
                dsr.DebugLogger.WriteError("DoorAccessPointMode.ProcessDownload(): Command:{0}", ex, cmd);
            }

            return r;
        }

        /// <summary>
        /// Builds the wanted modes for every door on this controller. Each door contributes up to
        /// three modes: auto unlock, first person, and its access mode, each tied to a time period.
        /// </summary>
        private static IEnumerable<Item> GetToDownloadList(Dsr dsr)
        {
            List<Item> modeList = new List<Item>();
            AssaAbloyDb sqlAa = AssaAbloyCommunicator.Instance.SqlAccess;
            // Doors are filtered by controller in the database query.
            foreach (AssaAbloyDoor door in sqlAa.AssaAbloyDoors_GetList(controllerID: dsr.ID))
            {
                Reader.Map.Item readerMap = dsr.mapReader.Find(door.ReaderID);
                // Doors whose reader is unmapped or not yet confirmed on the device are skipped,
                // so their modes are neither added nor protected from removal.
                if (readerMap == null || !readerMap.Confirmed) { continue; }

                string addressDoor = dsr.mapDevice.FindAddress(ObjectType.AssaAbloyDoor, door.ID);
                // A confirmed reader with no mapped door is treated as fatal for the whole
                // download rather than skipped.
                if (addressDoor == Guid.Empty.ToString()) throw new Exception(string.Format("DoorAccessPointMode.GetToDownload(): Cannot find address for door {0}:{1} on controller {2}:{3}", door.Name, door.ID, dsr.Name, dsr.ID));

                _addToModeList(dsr, modeList, addressDoor, AccessPointModeType.AutoUnlock, door.AutoUnlockTimePeriodID);
                _addToModeList(dsr, modeList, addressDoor, AccessPointModeType.FirstPerson, door.FirstPersonActivateTimePeriodID);

                // AccessModeTimePeriodID
                AccessPointModeType type = AccessPointModeType.Unsecure;
                // Maps the database access mode to the device enum. Any value other than Normal,
                // ScanOnly or LockedOut becomes Unsecure.
                switch (door.AccessMode)
                {
                    case GalleLin.Common.AssaAbloy.AccessPointModeType.Normal: type = AccessPointModeType.Normal; break;
                    case GalleLin.Common.AssaAbloy.AccessPointModeType.ScanOnly: type = AccessPointModeType.Scanonly; break;
                    case GalleLin.Common.AssaAbloy.AccessPointModeType.LockedOut: type = AccessPointModeType.Lockedout; break;
                    default: type = AccessPointModeType.Unsecure; break;
                }
                _addToModeList(dsr, modeList, addressDoor, type, door.AccessModeTimePeriodID);
            }

            return modeList;
        }
        private static void _addToModeList(Dsr dsr, List<Item> modeList, string addressDoor, AccessPointModeType accessPointModeType, int timePeriodID)
        {
            // A door whose period is the "never" period contributes no mode of this type.
            if (timePeriodID == TimePeriod.NeverID)
            {
                return;
            }

            string addressTimePeriod = dsr.mapDevice.FindAddress(ObjectType.TimePeriod, timePeriodID);
            // Throws rather than skipping, which aborts the whole download through the outer catch
            // in ProcessDownload.
            if (addressTimePeriod == Guid.Empty.ToString()) throw new Exception(string.Format("DoorAccessPointMode.GetToDownload(): Cannot find address for timeperiod {0} on controller {1}:{2}", timePeriodID, dsr.Name, dsr.ID));

            // Groups doors by (time period address, type). E.g. doors D1 and D2 both set to auto
            // unlock on period P yield one Item with Doors {D1, D2}, not two Items.
            Item m = modeList.FirstOrDefault(v => v.TimePeriod == addressTimePeriod && v.Type == accessPointModeType);
            if (m != null)
            {
                m.Doors.Add(addressDoor);
            }
            else
            {
                m = new Item();
                // The empty-Guid string marks a mode not yet matched to a device address.
                // ProcessDownload relies on this marker to pick the modes to add.
                m.Address = Guid.Empty.ToString();
                m.TimePeriod = addressTimePeriod;
                m.Type = accessPointModeType;
                m.Doors.Add(addressDoor);

                modeList.Add(m);
            }
        }

        /// <summary>
        /// Used by Except to find wanted modes whose content differs from the device version. The
        /// device address is not compared.
        /// </summary>
        private class ModifyDoorAccessPointModeComparer : IEqualityComparer<Item>
        {
            public bool Equals(Item x, Item y)
            {
                // Doors use SetEquals, so the same doors in a different order count as equal.
                return ((x.Type == y.Type) && (x.TimePeriod == y.TimePeriod) && ((x.Doors.SetEquals(y.Doors))));
            }

            public int GetHashCode(Item obj)
            {
                // Uses only Type and TimePeriod, which stays consistent with Equals because equal
                // items always share those two fields. Items differing only in doors hash alike
                // and fall through to Equals.
                return obj.Type.GetHashCode() ^ obj.TimePeriod.GetHashCode();
            }
        }

        private static void Modify(Dsr dsr, Item accessPointMode)
        {
            // The id is the existing device address, so the device updates that mode in place.
            AccessPointMode aaDoorAccessPointMode = new AccessPointMode();
            aaDoorAccessPointMode.id = accessPointMode.Address;
            aaDoorAccessPointMode.scheduleId = accessPointMode.TimePeriod.ToString();
            aaDoorAccessPointMode.accessPointModeType = accessPointMode.Type;
            aaDoorAccessPointMode.accessPointIds = accessPointMode.Doors.Select(v => v.ToString()).ToArray();

            dsr.clientAccessControl.modifyAccessPointMode(aaDoorAccessPointMode, new DsrUUID());
        }

        private static void Add(Dsr dsr, Item accessPointMode)
        {
            AccessPointMode aaDoorAccessPointMode = new AccessPointMode();
            // A fresh Guid is sent as the id, but the item's Address is taken from the value
            // addAccessPointMode returns.
            aaDoorAccessPointMode.id = Guid.NewGuid().ToString();
            aaDoorAccessPointMode.scheduleId = accessPointMode.TimePeriod.ToString();
            aaDoorAccessPointMode.accessPointModeType = accessPointMode.Type;
            aaDoorAccessPointMode.accessPointIds = accessPointMode.Doors.Select(v => v.ToString()).ToArray();

            string accessPointModeGuid = dsr.clientAccessControl.addAccessPointMode(aaDoorAccessPointMode, new DsrUUID());
            // Setting Address here is what lets ProcessDownload record the new mode in DeviceMap
            // right after this call.
            accessPointMode.Address = aaDoorAccessPointMode.id = accessPointModeGuid;
        }

        private static void Remove(Dsr dsr, string address)
        {
            // A new DsrUUID is created for each call, as in Add and Modify.
            dsr.clientAccessControl.removeAccessPointMode(address.ToString(), new DsrUUID());
        }
    }
}
