/*
 * Brings the controller's time schedules in line with the time periods the database wants
 * downloaded. ProcessDownload reads the wanted rows and runs DayPeriod.ProcessDownload first. It
 * then builds two lists: GetDownloadedList gives what is mapped and present on the controller, and
 * GetToDowloadList gives what is wanted, with day-period and holiday-group addresses looked up in
 * dsr.mapDevice. Comparing the two lists yields schedules to delete, add and modify. Deletes run
 * first, then adds and modifies, with DeviceMap kept in step and mapDevice reloaded at the end. A
 * reserved ALWAYS schedule is kept in both lists and skipped by Modify and Remove, and status is
 * reported through dsr.Event.Dsr.Send.
 */
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.AssaAbloyWrapper.AccessControl;
using Schedule = GalleLin.AssaAbloyWrapper.AccessControl.Schedule;
using Settings = GalleLin.Communicators.AssaAbloyCommunicator.Settings;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    internal class TimePeriod
    {
        /// <summary>
        /// One database row of a wanted time period, where TimePeriodItemID names one of its day
        /// periods; this class only reads the two IDs, and the whole row list is handed on to
        /// DayPeriod.ProcessDownload.
        /// </summary>
        public class ToDownloadItem
        {
            public int TimePeriodID;
            public int TimePeriodItemID;
            public DateTime TimeFrom;
            public DateTime TimeTo;
            public byte Days;
        }

        /// <summary>
        /// A time period seen as a controller schedule: ID is the database time period, Address the
        /// schedule id, and the sets hold the addresses of its holiday groups and day periods.
        /// ToString gives "7:A", then "holiday=h1,", then "day=d1,d2" on separate lines, for the
        /// download log.
        /// </summary>
        public class Item
        {
            public int ID;
            public string Address;
            public HashSet<string> HolidayGroups = new HashSet<string>();
            public HashSet<string> DayPeriods = new HashSet<string>();

            public override string ToString()
            {
                return $"{ID}:{Address}" + Environment.NewLine + "holiday=" + string.Join(",", HolidayGroups) + "," + Environment.NewLine +
                       "day=" + string.Join(",", DayPeriods);
            }
        }

        /// <summary>
        /// Reserved time period IDs: rows with NeverID get no schedule, and AlwaysID always maps to
        /// the ALWAYS address.
        /// </summary>
        public static int NeverID = 0;
        public static int AlwaysID = -1;
        public static string ALWAYS => "ffffffff-ffff-ffff-ffff-ffffffffffff";

        /// <summary>
        /// With full false, this returns without sending any status when there is nothing to
        /// change; with full true, it always reports and also re-sends unchanged schedules. A
        /// failing add, modify or delete is logged and appended to error so the remaining items
        /// still run, and any error text ends in DownloadError instead of DownloadCompleted.
        /// </summary>
        public static void ProcessDownload(CommandMessage cmd, Dsr dsr, bool full)
        {
            string error = "";
            var e = dsr.Event;

            try
            {
                var toDownloadItems = GetToDownloadItem(dsr);
                var mapHardwareScheduleIDs = dsr.clientAccessControl.getScheduleIds();
                var mapHardwareTimePeriod = dsr.clientAccessControl.findSchedules(mapHardwareScheduleIDs);

                // Runs before the wanted list is built, which looks up day-period addresses
                // through dsr.mapDevice; its Error text and ProcessedAll count feed the decision
                // and the final status.
                var downloadResult = DayPeriod.ProcessDownload(dsr, toDownloadItems, mapHardwareTimePeriod, full);
                error = Util.AppenLine(error, downloadResult.Error);

                var mapTimePeriod = GetDownloadedList(dsr, mapHardwareTimePeriod);
                var mapToDowloadList = GetToDowloadList(dsr, mapTimePeriod, toDownloadItems);

                // Delete candidates come from two sides: hardware schedules whose id matches no
                // DeviceMap address, and mapped periods whose address no wanted item has. Example:
                // hardware holds A, B and ALWAYS, the map holds 7→A and ALWAYS, and only 9 is
                // wanted; then B comes from the first part and A from the second.
                var listDelete1 = mapHardwareTimePeriod.Except(mapTimePeriod,
                    a => a.id,
                    b => b.Address
                    ).Select(v => v.id);
                var listDelete2 = mapTimePeriod.Except(mapToDowloadList,
                    a => a.Address,
                    b => b.Address
                    ).Select(v => v.Address);
                var listDelete = listDelete1.Concat(listDelete2);

                // Wanted items still carrying the empty GUID address have no mapped schedule and
                // are added; these Where queries are deferred, so they run again at each Count()
                // or foreach.
                var listAdd1 = mapToDowloadList.Where(v => v.Address == Guid.Empty.ToString());

                var listModify1 = mapToDowloadList.Where(v => v.Address != Guid.Empty.ToString());
                // Mapped wanted items are matched to the downloaded list by ID.
                // ModifyTimePeriodComparer then keeps those whose day-period or holiday-group set
                // differs from the controller, and listRemain holds the unchanged rest.
                var listAdd2 = listModify1.Intersect(mapTimePeriod, a => a.ID, b => b.ID);
                var listModify = listAdd2.Except(mapTimePeriod, new ModifyTimePeriodComparer());
                var listRemain = listAdd2.Except(listModify, a => a.ID, b => b.ID);
                

                 if (listAdd1.Count() == 0 && listDelete.Count() == 0 && listModify.Count() == 0 && downloadResult.ProcessedAll == 0 && error == "" && !full)
                    return;

                e.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadStarted, "");

                List<string> listAdded = new List<string>();
                List<string> listDeleted = new List<string>();
                List<string> listModified = new List<string>();
                List<string> listRedownload = new List<string>();

                Authorization[] mapHardwareAccessLevel = Array.Empty<Authorization>();
                AccessPointMode[] mapHardwareDoorAccessPointMode = Array.Empty<AccessPointMode>();

                // Authorizations and access point modes are read from the controller only when
                // there is something to delete.
                if (listDelete.Count() != 0)
                {
                    var accessLevelIds = dsr.clientAccessControl.getAuthorizationIds();
                    mapHardwareAccessLevel = dsr.clientAccessControl.findAuthorizations(accessLevelIds);

                    var doorAccessModeIds = dsr.clientAccessControl.getAccessPointModeIds();
                    mapHardwareDoorAccessPointMode = dsr.clientAccessControl.findAccessPointModes(doorAccessModeIds);
                }

                foreach (var t in listDelete)
                {
                    try
                    {
                        // Authorizations and access point modes that use the schedule are removed
                        // before the schedule itself. DeviceMap is only changed if neither removal
                        // threw, so a failed delete stays mapped.
                        RemoveFromAllAuthorizationsAndDoorModes(dsr, t, mapHardwareAccessLevel, mapHardwareDoorAccessPointMode);
                        Remove(dsr, t);
                        DeviceMap.Remove(dsr.ID, t, ObjectType.TimePeriod);
                        listDeleted.Add(t);
                    }
                    catch (Exception exc)
                    {
                        var errorText = $"TimePeriod.Remove(): Controller {dsr.ID}, TimePeriod {t}";
                        error = Util.AppenLine(error, errorText);
                        dsr.DebugLogger.WriteError(errorText, exc);
                    }
                }

                foreach (var t in listAdd1)
                {
                    try
                    {
                        Add(dsr, t);
                        // Add has written the controller's returned id into t.Address, so the map
                        // entry records the new schedule.
                        DeviceMap.Update(dsr.ID, t.ID, ObjectType.TimePeriod, t.Address);
                        listAdded.Add(t.ToString());
                    }
                    catch (Exception exc)
                    {
                        var errorText = $"TimePeriod.Add(): Controller {dsr.ID}, TimePeriod {t.Address}";
                        error = Util.AppenLine(error, errorText);
                        dsr.DebugLogger.WriteError(errorText, exc);
                    }
                }
                foreach (var t in listModify)
                {
                    try
                    {
                        // Modify keeps the existing address, so DeviceMap needs no update here.
                        Modify(dsr, t);
                        listModified.Add(t.ToString());
                    }
                    catch (Exception exc)
                    {
                        var errorText = $"TimePeriod.Modify(): Controller {dsr.ID}, TimePeriod {t.Address}";
                        error = Util.AppenLine(error, errorText);
                        dsr.DebugLogger.WriteError(errorText, exc);
                    }
                }
                // A full download rewrites unchanged schedules as well and logs them as
                // redownloads.
                if (full)
                {
                    foreach (var t in listRemain)
                    {
                        try
                        {
                            Modify(dsr, t);
                            listRedownload.Add(t.ToString());
                        }
                        catch (Exception exc)
                        {
                            var errorText = $"TimePeriod.Redownload(): Controller {dsr.ID}, TimePeriod {t.Address}";
                            error = Util.AppenLine(error, errorText);
                            dsr.DebugLogger.WriteError(errorText, exc);
                        }
                    }
                }

                var resultDetail = Util.GetDetail(listDeleted, listAdded, listModified, listRedownload);
                dsr.DebugLogger.WriteInfo("TimePeriod.ProcessDownload(): " + resultDetail);

                // Reloads the TimePeriod entries of dsr.mapDevice after the DeviceMap changes
                // above.
                dsr.mapDevice.Reload(ObjectType.TimePeriod);

                if (error == "")
                {
                    e.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadCompleted, "");
                }
                else
                {
                    e.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadError, error);
                }
            }
            catch (Exception exc)
            {
                // Failures outside the per-item loops, such as reading the controller's schedules,
                // land here; DownloadError is sent even when DownloadStarted never was.
                error = Util.AppenLine(error, exc.Message);
                dsr.DebugLogger.WriteError("TimePeriod.ProcessDownload():", exc);
                e.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadError, error);
            }
        }

        /// <summary>
        /// Groups the wanted rows by TimePeriodID into one Item each, skipping NeverID and AlwaysID
        /// rows. A new Item takes its Address from the downloaded list by ID, or the empty GUID
        /// string if unmapped, and takes its holiday groups from all rows of that period. Each row
        /// adds its day period's address. A row whose day period has no address is logged and
        /// skipped; if it is the first row of a period, the Item is not kept and the next row of
        /// that period builds it again.
        /// </summary>
        static IEnumerable<Item> GetToDowloadList(Dsr dsr, IEnumerable<Item> mapTimePeriod, IEnumerable<ToDownloadItem> mapToDownloadItem)
        {
            var mapToDownloadTimePeriod = new List<Item>();
            var mapTimePeriodItemHolidayList = GetTimePeriodItemHolidayList(dsr);

            foreach (var toDownloadItem in mapToDownloadItem)
            {
                if (toDownloadItem.TimePeriodID == NeverID || toDownloadItem.TimePeriodID == AlwaysID)
                {
                    continue;
                }

                var item = mapToDownloadTimePeriod.FirstOrDefault(v => v.ID == toDownloadItem.TimePeriodID);
                if (item == null)
                {
                    item = new Item();
                    item.ID = toDownloadItem.TimePeriodID;
                    var timePeriod = mapTimePeriod.FirstOrDefault(v => v.ID == toDownloadItem.TimePeriodID);
                    item.Address = timePeriod != null ? timePeriod.Address : Guid.Empty.ToString();
                    item.HolidayGroups = GetHolidayGroupAddressList(dsr, toDownloadItem.TimePeriodID, mapToDownloadItem, mapTimePeriodItemHolidayList).ToHashSet();
                    var ua = dsr.mapDevice.FindAddress(Settings.AssaAbloyHardwareType.DayPeriod, toDownloadItem.TimePeriodItemID);
                    if (ua == Guid.Empty.ToString())
                    {
                        dsr.DebugLogger.WriteError("TimePeriod.GetToDowloadList(): Cannot find address for dayperiod(TimePeriodItemID) {0}. Controller {1}:{2}, TimePeriod {3}", toDownloadItem.TimePeriodItemID, dsr.Name, dsr.ID, toDownloadItem.TimePeriodID);
                        continue;
                    }
                    item.DayPeriods.Add(ua);
                    mapToDownloadTimePeriod.Add(item);
                }
                else
                {
                    var ua = dsr.mapDevice.FindAddress(Settings.AssaAbloyHardwareType.DayPeriod, toDownloadItem.TimePeriodItemID);
                    if (ua == Guid.Empty.ToString())
                    {
                        dsr.DebugLogger.WriteError("TimePeriod.GetToDowloadList(): Cannot find address for dayperiod(TimePeriodItemID) {0}. Controller {1}:{2}, TimePeriod {3}", toDownloadItem.TimePeriodItemID, dsr.Name, dsr.ID, toDownloadItem.TimePeriodID);
                        continue;
                    }
                    item.DayPeriods.Add(ua);
                }
            }
            // The ALWAYS item is always wanted, so it never becomes a delete candidate from the
            // mapped side.
            mapToDownloadTimePeriod.Add(new Item() { ID = AlwaysID, Address = ALWAYS });

            return mapToDownloadTimePeriod;
        }

        /// <summary>
        /// Builds the controller-side view from DeviceMap, keeping only entries whose address
        /// matches a hardware schedule and copying that schedule's day period and holiday group ids
        /// into sets. Entries without a hardware schedule are dropped from DeviceMap with a
        /// warning, so their period comes back unmapped and is added again.
        /// </summary>
        static IEnumerable<Item> GetDownloadedList(Dsr dsr, IEnumerable<Schedule> mapHardwareTimePeriod)
        {
            List<Item> ret = new List<Item>();

            foreach (var item in DeviceMap.GetList(dsr.ID, ObjectType.TimePeriod))
            {
                var hardwareTimePeriod = mapHardwareTimePeriod.FirstOrDefault(v => v.id == item.Address);
                if (hardwareTimePeriod == null)
                {
                    dsr.DebugLogger.WriteWarning("TimePeriod.GetDownloadedList(): Not downloaded timeperiod. Controller {0}:{1}, ID {2}, Address {3}", dsr.Name, dsr.ID, item.ID, item.Address);
                    DeviceMap.Remove(dsr.ID, item.ID, ObjectType.TimePeriod);
                }
                else
                {
                    var temp = new Item();
                    temp.ID = item.ID;
                    temp.Address = item.Address;
                    // A null id array leaves the empty set from the field initializer.
                    if (hardwareTimePeriod.dayPeriodIds != null)
                    {
                        temp.DayPeriods = hardwareTimePeriod.dayPeriodIds.Select(v => v).ToHashSet();
                    }
                    if (hardwareTimePeriod.dayExceptionGroupIds != null)
                    {
                        temp.HolidayGroups = hardwareTimePeriod.dayExceptionGroupIds.Select(v => v).ToHashSet();
                    }

                    ret.Add(temp);
                }
            }

            // Ensures the ALWAYS entry exists in the list and in DeviceMap, whether or not a
            // hardware schedule matched it.
            if (ret.FirstOrDefault(v => v.Address == ALWAYS) == null)
            {
                ret.Add(new Item() { ID = AlwaysID, Address = ALWAYS});
                DeviceMap.Update(dsr.ID, AlwaysID, ObjectType.TimePeriod, ALWAYS);
            }

            return ret;
        }

        /// <summary>
        /// ToList reads the rows once, since the result is enumerated several times later.
        /// </summary>
        static IEnumerable<ToDownloadItem> GetToDownloadItem(Dsr dsr)
        {
            return AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyTimePeriod_GetToDownload(dsr.ID)
                .Select(v => new ToDownloadItem() { TimePeriodID = v.TimePeriodID, TimePeriodItemID = v.TimePeriodItemID, TimeFrom = v.TimeFrom, TimeTo = v.TimeTo, Days = v.Days }).ToList();
        }

        /// <summary>
        /// Collects one period's holiday group addresses: each TimePeriodItemID among its rows is
        /// matched in the pairs, and each linked holiday list is mapped to an address. Unmapped
        /// lists are logged and skipped, and the set drops duplicates. Example: items 11 and 12
        /// with pairs (11,3), (12,3) and (12,4) give the addresses of lists 3 and 4.
        /// </summary>
        static IEnumerable<string> GetHolidayGroupAddressList(Dsr dsr, int timeperiodID, IEnumerable<ToDownloadItem> mapToDownloadItem, IEnumerable<Tuple<int, int>> mapTimePeriodItemHolidayList)
        {
            var ret = new HashSet<string>();

            if (timeperiodID == NeverID || timeperiodID == AlwaysID)
            {
                return ret;
            }

            var timePeriodItemIds = mapToDownloadItem.Where(v => v.TimePeriodID == timeperiodID).Select(v => v.TimePeriodItemID).ToHashSet();
            foreach (var holidayListID in mapTimePeriodItemHolidayList.Where(v => timePeriodItemIds.Contains(v.Item1)).Select(v => v.Item2))
            {
                var address = dsr.mapDevice.FindAddress(Settings.AssaAbloyHardwareType.HolidayGroup, holidayListID);
                if (address == Guid.Empty.ToString())
                {
                    dsr.DebugLogger.WriteError("GetHolidayGroupAddressList(): Cannot find address for holiday group {0}, Controller {1}:{2}", holidayListID, dsr.Name, dsr.ID);
                    continue;
                }
                ret.Add(address);
            }

            return ret;
        }

        /// <summary>
        /// Item1 is the TimePeriodItemID and Item2 the HolidayListID.
        /// </summary>
        static IEnumerable<Tuple<int, int>> GetTimePeriodItemHolidayList(Dsr dsr)
        {
            return AssaAbloyCommunicator.Instance.SqlAccess.TimePeriodItemHolidayLists_GetList().Select(v => Tuple.Create(v.TimePeriodItemID, v.HolidayListID));
        }

        /// <summary>
        /// Two items are equal when their ID and both address sets match; Address is not compared.
        /// Hashing by ID alone agrees with this, since equal items always share an ID.
        /// </summary>
        private class ModifyTimePeriodComparer : IEqualityComparer<Item>
        {
            public bool Equals(Item x, Item y)
            {
                return x.ID == y.ID && x.HolidayGroups.SetEquals(y.HolidayGroups) && x.DayPeriods.SetEquals(y.DayPeriods);

            }

            public int GetHashCode(Item obj)
            {
                return obj.ID.GetHashCode();
            }
        }

        /// <summary>
        /// Sends a new schedule with a fresh GUID as its id, then stores the id the controller
        /// returns in both schedule.id and tp.Address. ProcessDownload relies on that write to
        /// record the address in DeviceMap.
        /// </summary>
        static void Add(Dsr dsr, TimePeriod.Item tp)
        {
            var schedule = new Schedule();
            schedule.id = Guid.NewGuid().ToString();
            schedule.dayPeriodIds = tp.DayPeriods.Select(v => v.ToString()).ToArray();
            schedule.dayExceptionGroupIds = tp.HolidayGroups.Select(v => v.ToString()).ToArray();
            var ua = dsr.clientAccessControl.addSchedule(schedule, new DsrUUID());
            tp.Address = (schedule.id = ua);
        }

        /// <summary>
        /// Never rewrites ALWAYS. Any other schedule is replaced in full at its existing address
        /// with the item's current day period and holiday group sets.
        /// </summary>
        static void Modify(Dsr dsr, TimePeriod.Item tp)
        {
            if (tp.Address == ALWAYS)
            {
                return;
            }

            var schedule = new Schedule();
            schedule.id = tp.Address;
            schedule.dayPeriodIds = tp.DayPeriods.Select(v => v.ToString()).ToArray();
            schedule.dayExceptionGroupIds = tp.HolidayGroups.Select(v => v.ToString()).ToArray();
            dsr.clientAccessControl.modifySchedule(schedule, new DsrUUID());
        }

        /// <summary>
        /// Skips ALWAYS, so the reserved schedule stays on the controller even when listed for
        /// removal.
        /// </summary>
        static void Remove(Dsr dsr, string address)
        {
            if (address == ALWAYS)
            {
                return;
            }

            dsr.clientAccessControl.removeSchedule(address.ToString(), new DsrUUID());
        }

        /// <summary>
        /// Works on the lists read once in ProcessDownload rather than querying the controller
        /// again; with empty lists it removes nothing.
        /// </summary>
        static void RemoveFromAllAuthorizationsAndDoorModes(Dsr dsr, string address, IEnumerable<Authorization> mapHardwareAccessLevel, IEnumerable<AccessPointMode> mapHardwareDoorAccessPointMode)
        {
            // Remove Authorization using this time Schedule
            foreach (var hardwareAccessLevel in mapHardwareAccessLevel.Where(v => v.scheduleId == address))
            {
                dsr.clientAccessControl.removeAuthorization(hardwareAccessLevel.id.ToString(), new DsrUUID());
            }

            // Remove AccessPointMode using this time Schedule
            foreach (var hardwareDoorAccessPointMode in mapHardwareDoorAccessPointMode.Where(v => v.scheduleId == address))
            {
                dsr.clientAccessControl.removeAccessPointMode(hardwareDoorAccessPointMode.id.ToString(), new DsrUUID());
            }
        }
    }
}
