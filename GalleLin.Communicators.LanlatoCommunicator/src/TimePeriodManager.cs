/*
 * Decides whether a time period is active at a given moment, counting holidays. Init reads
 * holidays, periods, items, item days and item holiday lists from the database into new
 * collections and swaps them in under lockObject. Until Init first succeeds, every ID except 0 and
 * -1 is unknown. IsActive first works out, through IsHoliday, which holidays cover the date for
 * the tenant. It then passes that flag and the active holiday lists to the period's TimePeriod.
 * Each Holiday recomputes its date for the asked year before testing the day span.
 */
using GalleLin.Common;
using GalleLin.Communicators.LanlatoCommunicator.Common;

namespace GalleLin.Communicators.LanlatoCommunicator
{
    /// <summary>
    /// A holiday row as TimePeriod and TimePeriodManager check it: the holiday lists it belongs to
    /// and the tenants it applies to.
    /// </summary>
    internal class Holiday
    {
        public int ID { get; private set; }

        public int Duration { get; private set; }

        private List<int> holidayList = new List<int>();
        private List<int> tenantList = new List<int>();

        /// <summary>
        /// The Relative and Annual cases overwrite this field through out, so after a call it holds
        /// the last date computed.
        /// </summary>
        private DateTime holidayDate;
        private HolidayType holidayType;
        private Month Month;
        private System.DayOfWeek Week;
        private HolidayOccurrence Occurrence;

        public Holiday(GalleLin.DataProvider.Models.MillenniumNet.Holiday dataRow)
        {
            ID = dataRow.ID;
            holidayDate = dataRow.HolidayDate.GetValueOrDefault();
            holidayType = dataRow.HolidayType;
            Month = dataRow.Month;
            Week = dataRow.DayOfWeek;
            Occurrence = dataRow.Occurrence;
            Duration = dataRow.HolidayLength;
            holidayList = dataRow.InHolidayList;
            tenantList = dataRow.InTenant;
        }

        /// <summary>
        /// True when the holiday covers dateTime's date for this tenant (tenant 0 rows apply to
        /// every tenant); on a match, every holiday list it belongs to is marked in activeHolidayList.
        /// </summary>
        public bool IsActive(DateTime dateTime, Dictionary<int, bool> activeHolidayList, int tenantID)
        {
            var isActive = false;
            // A tenant-0 caller matches only rows that list tenant 0 itself.
            if (tenantList.Contains(tenantID) || ((tenantID != 0) && tenantList.Contains(0)))
            {
                var checkActive = false;
                switch (holidayType)
                {
                    case HolidayType.Relative:
                        // The date is recomputed from month, weekday and occurrence for the year
                        // being checked.
                        checkActive = Helpers.GetRelativeHoliday(out holidayDate, dateTime.Year, Month, Week, Occurrence);
                        break;
                    case HolidayType.Annual:
                        checkActive = Helpers.GetAnnualHoliday(out holidayDate, dateTime.Year, holidayDate.Month, holidayDate.Day);
                        // Example: a three-day holiday on 31 December checked on 2 January. This
                        // year's 31 December lies ahead, so last year's is used, the span is 2
                        // days, and the holiday is active.
                        if (checkActive && dateTime.Date < holidayDate && Helpers.GetAnnualHoliday(out var previousDate, dateTime.Year - 1, holidayDate.Month, holidayDate.Day))
                            holidayDate = previousDate;
                        break;
                    case HolidayType.Range:
                        // A range keeps its stored date and never repeats in another year.
                        checkActive = true;
                        break;
                }

                if (checkActive)
                {
                    var timeSpan = dateTime.Date - holidayDate;
                    // The holiday covers Duration days from its date inclusive, so a Duration of 0
                    // never matches.
                    if (timeSpan.Days >= 0 && timeSpan.Days < Duration)
                    {
                        foreach (var holidayID in holidayList)
                        {
                            // Several holidays can share a list; the check keeps Add from throwing
                            // on the second.
                            if (!activeHolidayList.ContainsKey(holidayID))
                                activeHolidayList.Add(holidayID, true);
                        }
                        isActive = true;
                    }
                }
            }
            return isActive;
        }
    }

    /// <summary>
    /// The time periods of the company with their items, days and holidays, as CardProcessor asks
    /// whether a card's time period is active at a lock. Init reloads everything from the database.
    /// </summary>
    internal class TimePeriodManager
    {
        private LanlatoMillenniumNet millenniumNet;
        /// <summary>
        /// Guards the swap in Init against IsActive, which also makes IsHoliday's unlocked cache
        /// fields safe when it is reached only through IsActive.
        /// </summary>
        private object lockObject = new object();
        private Dictionary<int, TimePeriod> timePeriods = new Dictionary<int, TimePeriod>();
        /// <summary>
        /// Init passes this same instance to every SimpleTimePeriod it builds, and IsHoliday
        /// refills it in place.
        /// </summary>
        private Dictionary<int, bool> activeHolidayList = new Dictionary<int, bool>();
        private DateTime checkHolidayDateTime;
        private int checkHolidayTenantID;
        private bool activeHolidayFlag = false;
        private List<Holiday> holidays = new List<Holiday>();

        public TimePeriodManager(LanlatoMillenniumNet millenniumNet)
        {
            this.millenniumNet = millenniumNet;
        }

        public async Task Init()
        {
            try
            {
                // Everything is built into locals first. A failure anywhere before the swap leaves
                // the previous data in use.
                var newHolidays = (await millenniumNet.Holidays_GetListAsync()).Select(row => new Holiday(row)).ToList();

                var newActiveHolidayList = new Dictionary<int, bool>();
                var newTimePeriods = new Dictionary<int, TimePeriod>();
                var timePeriodSet = await millenniumNet.TimePeriods_GetListAsync();
                var timePeriodItemSet = await millenniumNet.TimePeriodItems_GetListAsync();
                var timePeriodDaySet = await millenniumNet.TimePeriodItemDays_GetListAsync();
                var holidaySet = await millenniumNet.TimePeriodItemHolidayLists_GetListAsync();
                foreach (var timePeriodItemRow in timePeriodItemSet)
                {
                    var timePeriodID = timePeriodItemRow.TimePeriodID;
                    // Items of missing or disabled periods are skipped.
                    if (!timePeriodSet.Any(item => item.ID == timePeriodID && item.IsEnabled)) continue;
                    // The tenant list is read once per period, on its first enabled item.
                    if (!newTimePeriods.TryGetValue(timePeriodID, out var timePeriod))
                    {
                        timePeriod = new TimePeriod(timePeriodID);
                        newTimePeriods.Add(timePeriodID, timePeriod);
                        var tenantSet = await millenniumNet.TimePeriodTenants_GetListAsync(timePeriodID);
                        timePeriod.tenantList.AddRange(tenantSet.Select(item => item.TenantID));
                    }
                    timePeriod.AddSimpleTimePeriod(new SimpleTimePeriod(timePeriodItemRow, timePeriodDaySet, holidaySet, newActiveHolidayList));
                }

                // Readers see either all the old collections or all the new ones, never a mix.
                lock (lockObject)
                {
                    holidays = newHolidays;
                    activeHolidayList = newActiveHolidayList;
                    timePeriods = newTimePeriods;
                    // The first IsHoliday call after a reload recomputes.
                    checkHolidayDateTime = new DateTime();
                }
            }
            catch (Exception ex)
            {
                // The error is only logged; callers cannot tell whether the reload took effect.
                CommonLog.Instance.WriteError("TimePeriodManager.Init() Unexpected exception", ex);
            }
        }

        /// <summary>
        /// Cached per date and tenant.
        /// </summary>
        bool IsHoliday(DateTime time, int tenantID)
        {
            // Example: tenant 3 then tenant 4 on the same day recomputes twice. Calls that
            // alternate tenants recompute every time.
            if (checkHolidayDateTime != time.Date || checkHolidayTenantID != tenantID)
            {
                checkHolidayDateTime = time.Date;
                checkHolidayTenantID = tenantID;
                activeHolidayFlag = false;
                // Clear rather than a new dictionary keeps the instance that Init handed to each
                // SimpleTimePeriod.
                activeHolidayList.Clear();
                foreach (var holiday in holidays)
                {
                    if (holiday.IsActive(time, activeHolidayList, tenantID))
                        activeHolidayFlag = true;
                }
            }
            return activeHolidayFlag;
        }

        /// <summary>
        /// 0 means never, -1 always; an unknown ID is inactive.
        /// </summary>
        public bool IsActive(int timePeriodID, HardwareType hardwareType, DateTime time, int tenantID)
        {
            // Both special IDs are answered without the lock and without any holiday work.
            if (timePeriodID == 0) return false;
            if (timePeriodID == -1) return true;

            // The holiday cache is updated inside this lock, so concurrent calls cannot recompute
            // it at the same time.
            lock (lockObject)
            {
                if (timePeriods.TryGetValue(timePeriodID, out var timePeriod))
                    return timePeriod.IsActive(hardwareType, time, IsHoliday(time, tenantID), activeHolidayList);
            }
            // The warning is written on every call with that ID, outside the lock.
            CommonLog.Instance.WriteWarning($"Unknown time period ID={timePeriodID}");
            return false;
        }
    }
}
