using GalleLin.Common;
using GalleLin.AssaAbloyWrapper.AccessControl;
using HardwareDayPeriod = GalleLin.AssaAbloyWrapper.AccessControl.DayPeriod;
using Schedule = GalleLin.AssaAbloyWrapper.AccessControl.Schedule;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    /// <summary>
    /// Brings the controller's day periods in line with the time period items of the database: one
    /// day period per item (its From/To times and its days), mapped by the item's ID. TimePeriod
    /// runs this first, so the schedules it builds can name the day periods' addresses.
    /// </summary>
    internal class DayPeriod
    {
        public class Item
        {
            public int ID;
            public string Address;
            public HardwareDayPeriod Period;

            public override string ToString()
            {
                return $"{ID}:{Address}";
            }
        }

        /// <summary>
        /// Day periods the map does not know and mapped ones no longer wanted are taken out of every
        /// schedule that names them and removed; new items are added; changed ones are modified, and
        /// on a full download unchanged ones are sent again. Each failure is logged into Error and
        /// the rest go on.
        /// </summary>
        public static DownloadResult ProcessDownload(Dsr dsr, IEnumerable<TimePeriod.ToDownloadItem> toDownloadItems, Schedule[] mapHardwareSchedule, bool full)
        {
            var result = new DownloadResult();
            try
            {
                var hardware = dsr.clientAccessControl.findDayPeriods(dsr.clientAccessControl.getDayPeriodIds());
                var downloaded = GetDownloadedList(dsr, hardware);
                var toDownload = GetToDownloadList(toDownloadItems, downloaded);

                var toRemove = hardware.Except(downloaded, a => a.id, b => b.Address).Select(v => v.id)
                    .Concat(downloaded.Except(toDownload, a => a.ID, b => b.ID).Select(v => v.Address));
                var toAdd = toDownload.Where(v => v.Address == Guid.Empty.ToString());
                var toModify = toDownload.Where(v => v.Address != Guid.Empty.ToString())
                    .Where(v => !SameContent(v.Period, downloaded.First(d => d.ID == v.ID).Period)).ToList();
                var toRedownload = toDownload.Where(v => v.Address != Guid.Empty.ToString())
                    .Except(toModify, a => a.ID, b => b.ID).ToList();

                foreach (var address in toRemove)
                {
                    try
                    {
                        foreach (var schedule in mapHardwareSchedule.Where(v => v.dayPeriodIds != null && v.dayPeriodIds.Contains(address)))
                        {
                            dsr.clientAccessControl.removeDayPeriodFromSchedule(schedule.id, address, new DsrUUID());
                            schedule.dayPeriodIds = schedule.dayPeriodIds.Where(v => v != address).ToArray();
                        }
                        dsr.clientAccessControl.removeDayPeriod(address, new DsrUUID());
                        DeviceMap.Remove(dsr.ID, address, Settings.AssaAbloyHardwareType.DayPeriod);
                        result.Removed++;
                    }
                    catch (Exception ex)
                    {
                        var error = $"DayPeriod.Remove(): Controller {dsr.ID}, DayPeriod {address}";
                        AddError(result, error);
                        dsr.DebugLogger.WriteError(error, ex);
                    }
                }

                foreach (var item in toAdd)
                {
                    try
                    {
                        // The controller's returned id replaces the proposed one and is mapped.
                        item.Period.id = Guid.NewGuid().ToString();
                        item.Address = item.Period.id = dsr.clientAccessControl.addDayPeriod(item.Period, new DsrUUID());
                        DeviceMap.Update(dsr.ID, item.ID, Settings.AssaAbloyHardwareType.DayPeriod, item.Address);
                        result.Added++;
                    }
                    catch (Exception ex)
                    {
                        var error = $"DayPeriod.Add(): Controller {dsr.ID}, DayPeriod {item.ID}";
                        AddError(result, error);
                        dsr.DebugLogger.WriteError(error, ex);
                    }
                }

                foreach (var item in full ? toModify.Concat(toRedownload) : toModify)
                {
                    try
                    {
                        dsr.clientAccessControl.modifyDayPeriod(item.Period, new DsrUUID());
                        DeviceMap.Update(dsr.ID, item.ID, Settings.AssaAbloyHardwareType.DayPeriod, item.Address);
                        if (toModify.Contains(item))
                            result.Updated++;
                        else
                            result.Fulled++;
                    }
                    catch (Exception ex)
                    {
                        var error = $"DayPeriod.Modify(): Controller {dsr.ID}, DayPeriod {item.Address}";
                        AddError(result, error);
                        dsr.DebugLogger.WriteError(error, ex);
                    }
                }

                dsr.mapDevice.Reload(Settings.AssaAbloyHardwareType.DayPeriod);
            }
            catch (Exception ex)
            {
                AddError(result, ex.Message);
                dsr.DebugLogger.WriteError("DayPeriod.ProcessDownload():", ex);
            }

            return result;
        }

        /// <summary>
        /// Mapped day periods as the controller holds them. A map entry the controller no longer
        /// has is removed from the map, so its item is added again.
        /// </summary>
        static List<Item> GetDownloadedList(Dsr dsr, HardwareDayPeriod[] hardware)
        {
            var list = new List<Item>();
            foreach (var map in DeviceMap.GetList(dsr.ID, Settings.AssaAbloyHardwareType.DayPeriod))
            {
                var period = hardware.FirstOrDefault(v => v.id == map.Address);
                if (period == null)
                {
                    dsr.DebugLogger.WriteWarning("DayPeriod.GetDownloadedList(): Not downloaded dayperiod. Controller {0}:{1}, ID {2}, Address {3}", dsr.Name, dsr.ID, map.ID, map.Address);
                    DeviceMap.Remove(dsr.ID, map.ID, Settings.AssaAbloyHardwareType.DayPeriod);
                    continue;
                }
                list.Add(new Item { ID = map.ID, Address = map.Address, Period = period });
            }
            return list;
        }

        /// <summary>
        /// One day period per time period item; items of the Never and Always periods have none.
        /// Days bit n (0 Sunday ... 6 Saturday) becomes WeekDay n.
        /// </summary>
        static List<Item> GetToDownloadList(IEnumerable<TimePeriod.ToDownloadItem> toDownloadItems, List<Item> downloaded)
        {
            var list = new List<Item>();
            foreach (var v in toDownloadItems)
            {
                if (v.TimePeriodID == TimePeriod.NeverID || v.TimePeriodID == TimePeriod.AlwaysID || list.Any(i => i.ID == v.TimePeriodItemID))
                {
                    continue;
                }
                var address = downloaded.FirstOrDefault(d => d.ID == v.TimePeriodItemID)?.Address ?? Guid.Empty.ToString();
                list.Add(new Item
                {
                    ID = v.TimePeriodItemID,
                    Address = address,
                    Period = new HardwareDayPeriod
                    {
                        id = address,
                        startTime = v.TimeFrom.ToHardwareLocalTime(),
                        endTime = v.TimeTo.ToHardwareLocalTime(),
                        days = Enumerable.Range(0, 7).Where(d => (v.Days & (1 << d)) != 0).Select(d => (WeekDay)d).ToArray()
                    }
                });
            }
            return list;
        }

        static void AddError(DownloadResult result, string error)
        {
            result.Error += (result.Error == "" ? "" : "." + Environment.NewLine) + error;
        }

        static bool SameContent(HardwareDayPeriod x, HardwareDayPeriod y)
        {
            return x.startTime == y.startTime && x.endTime == y.endTime
                && (x.days ?? Array.Empty<WeekDay>()).ToHashSet().SetEquals(y.days ?? Array.Empty<WeekDay>());
        }
    }
}
