/*
 * Keeps holiday groups on the controller in step with the database. GetToDownloadList builds the
 * wanted state for groups 1 to 3, and GetDownloadedList builds the current state from DeviceMap
 * entries checked against the controller's day-exception groups. Add, Modify and Remove each push
 * one change and record the group's controller address in DeviceMap. The Item address is the key
 * shared by both lists and by DeviceMap. RemoveFromAllSchedules detaches a group address from
 * schedules and edits the passed schedule array in place so it matches the controller.
 */
using Microsoft.Extensions.Logging;
using GalleLin.AssaAbloyWrapper.AccessControl;
using GalleLin.DataProvider.Models.MillenniumNet;
using Schedule = GalleLin.AssaAbloyWrapper.AccessControl.Schedule;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    internal class HolidayGroup
    {
        public class Item
        {
            public int ID;
            public string Address;
            /// <summary>
            /// Holds holiday addresses, not database IDs. In GetToDownloadList they come from
            /// Holiday.Item.Address, and in GetDownloadedList from the controller's
            /// dayExceptionIds, so wanted and current groups can be compared as sets.
            /// </summary>
            public HashSet<string> Holidays = new HashSet<string>();
        }

        public static IEnumerable<Item> GetToDownloadList(IEnumerable<Item> mapHolidayGroup, IEnumerable<Holiday.Item> mapToDownloadHoliday)
        {
            var hardware = new List<Item>();
            var containList = GetHolidayComtainList();

            // Only group IDs 1, 2 and 3 are produced, and each gets an Item even with no holidays,
            // so the wanted list always has exactly three entries.
            for (int holGroupID = 1; holGroupID <= 3;  holGroupID++)
            {
                var item = new Item();
                item.ID = holGroupID;
                var mapHG = mapHolidayGroup.FirstOrDefault(v => v.ID == holGroupID);
                // Reuses the address already recorded in the map so a known group matches its
                // controller entry. An unmapped group gets a fresh GUID string as its address,
                // which Add overwrites with the id the controller returns.
                item.Address = mapHG != null ? mapHG.Address : Guid.NewGuid().ToString();

                // Item1 is the holiday list ID, used here as the group ID. For example, pairs
                // (2,7) and (2,9) give group 2 holiday IDs 7 and 9, and only those of them present
                // in mapToDownloadHoliday add their addresses.
                var holidaysIDToAdd = containList.Where(v => v.Item1 == holGroupID).Select(v => v.Item2);
                item.Holidays = mapToDownloadHoliday.Intersect(holidaysIDToAdd, holiday => holiday.ID, id => id).Select(v => v.Address).ToHashSet();
                hardware.Add(item);
            }

            return hardware;
        }

        public static IEnumerable<Item> GetDownloadedList(int dsrID, IEnumerable<DayExceptionGroup> mapHardware)
        {
            var list = new List<Item>();

            foreach (var holGroup in DeviceMap.GetList(dsrID, Settings.AssaAbloyHardwareType.HolidayGroup))
            {
                var g = mapHardware.FirstOrDefault(v=>v.id == holGroup.Address);
                // A mapped address the controller does not report is treated as stale: a warning
                // is logged, the DeviceMap entry is dropped and the group is left out of the
                // result.
                if(g == null)
                {
                    Settings.Default.Logger.LogWarning("HolidayGroup.GetDownloadedList(): Not downloaded holiday group. DSR {0}, ID {1}, Address {2}", dsrID, holGroup.ID, holGroup.Address);
                    DeviceMap.Remove(dsrID, holGroup.ID, Settings.AssaAbloyHardwareType.HolidayGroup);
                    continue;
                }

                // A null dayExceptionIds array becomes an empty set, so the holiday sets can be
                // compared without null checks.
                list.Add(new Item { ID = holGroup.ID,
                                    Address = holGroup.Address,
                                    Holidays = g.dayExceptionIds == null ? new HashSet<string>() : g.dayExceptionIds.Select(v => v).ToHashSet()
                                  });
            }

            return list;
        }

        static List<Tuple<int, int>> GetHolidayComtainList()
        {
            return AssaAbloyCommunicator.Instance.SqlAccess.HolidayListContains_GetList().Select(v => Tuple.Create(v.HolidayListID, v.HolidayID)).ToList();
        }

        public static void RemoveFromAllSchedules(Dsr dsr, string addressHolidayGroup, Schedule[] mapHardwareSchedule)
        {
            try
            {
                var strAddressHolidayGroup = addressHolidayGroup.ToString();
                // Schedules with a null dayExceptionGroupIds are filtered out first because
                // Array.Exists throws on a null array.
                foreach (var schedule in mapHardwareSchedule.Where(v=>v.dayExceptionGroupIds!=null).Where(v=>Array.Exists(v.dayExceptionGroupIds, id=>id== strAddressHolidayGroup)))
                {
                    try
                    {
                        dsr.clientAccessControl.removeDayExceptionGroupFromSchedule(schedule.id.ToString(), strAddressHolidayGroup, new DsrUUID());
                        // The local array is changed only after the controller call succeeds, so
                        // the in-memory schedules keep mirroring the controller for later steps
                        // that use the same array.
                        schedule.dayExceptionGroupIds = schedule.dayExceptionGroupIds.Where(v => v != strAddressHolidayGroup).ToArray();
                    }
                    catch(Exception e)
                    {
                        // A failure on one schedule is logged and the loop goes on with the
                        // remaining schedules.
                        dsr.DebugLogger.WriteError("HolidayGroup.RemoveFromAllSchedules(): DSR {0}, Schedule {1}, HolidayGroup {2}", e, dsr.ID, schedule.id, addressHolidayGroup);
                    }
                }
            }
            catch (Exception e)
            {
                // Catches errors outside the per-schedule block, such as a null address or a null
                // schedule array.
                dsr.DebugLogger.WriteError("HolidayGroup.RemoveFromAllSchedules(): DSR {0}, HolidayGroup {1}", e, dsr.ID, addressHolidayGroup);
            }
        }

        public static string Add(Dsr dsr, Item hg)
        {
            // Returns an empty string on success and a description of the group on failure, so
            // callers test the text instead of catching exceptions.
            var error = "";
            try
            {
                var group = new DayExceptionGroup();
                group.id = hg.Address;
                group.dayExceptionIds = hg.Holidays.Select(v => v.ToString()).ToArray();
                var id    = dsr.clientAccessControl.addDayExceptionGroup(group, new DsrUUID());

                // The controller assigns the group's id. The returned value replaces the
                // provisional address in both the request and the Item, and DeviceMap stores it so
                // GetDownloadedList can later find the group.
                hg.Address = group.id = id;
                DeviceMap.Update(dsr.ID, hg.ID, Settings.AssaAbloyHardwareType.HolidayGroup, hg.Address); 
            }
            catch (Exception ex)
            {
                error = string.Format("Holiday Group: DSR {0}, ID {1}, Address {2}", dsr.ID, hg.ID, hg.Address);
                dsr.DebugLogger.WriteError("HolidayGroup.Add(): {0}", ex, error);
            }

            return error;
        }

        public static string Modify(Dsr dsr, Item hg)
        {
            var error = "";
            try
            {
                var group = new DayExceptionGroup();
                group.id = hg.Address;
                group.dayExceptionIds = hg.Holidays.Select(v => v.ToString()).ToArray();
                dsr.clientAccessControl.modifyDayExceptionGroup(group, new DsrUUID());

                // The address is unchanged by a modify, yet the map entry is written again with
                // it.
                DeviceMap.Update(dsr.ID, hg.ID, Settings.AssaAbloyHardwareType.HolidayGroup, hg.Address);
            }
            catch (Exception ex)
            {
                error = string.Format("Holiday Group: DSR {0}, ID {1}, Address {2}", dsr.ID, hg.ID, hg.Address);
                dsr.DebugLogger.WriteError("HolidayGroup.Modify(): {0}", ex, error);
            }

            return error;
        }

        public static string Remove(Dsr dsr, Item hg)
        {
            var error = "";
            try
            {
                // The map entry is removed only after the controller accepts the removal; if that
                // call throws, the entry stays.
                dsr.clientAccessControl.removeDayExceptionGroup(hg.Address.ToString(), new DsrUUID());
                DeviceMap.Remove(dsr.ID, hg.ID, Settings.AssaAbloyHardwareType.HolidayGroup); 
            }
            catch (Exception ex)
            {
                error = string.Format("Holiday Group: DSR {0}, ID {1}, Address {2}", dsr.ID, hg.ID, hg.Address);
                dsr.DebugLogger.WriteError("HolidayGroup.Remove(): {0}", ex, error);
            }

            return error;
        }

        public static string Remove(Dsr dsr, string address)
        {
            // Wraps the bare address in an Item with ID -1, so both the DeviceMap.Remove call and
            // any error text carry -1 as the ID.
            return Remove(dsr, new Item { ID=-1, Address = address });
        }
    }
}
