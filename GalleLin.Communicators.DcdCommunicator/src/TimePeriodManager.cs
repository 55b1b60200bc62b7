/*
 * Decides whether an access time period is in force for a given moment, hardware type and tenant.
 * Init reloads holidays and periods from DCDMillenniumNet under the write side of initLock, and
 * IsActive reads under the read side. A TimePeriod is active when any of its SimpleTimePeriod
 * windows matches the time of day, the weekday and the holiday state. Holiday state comes from
 * Holiday.IsActive and is cached per day. For DCD hardware, multi-day holidays listed as vacations
 * also block the whole period. The holidays list doubles as the lock that serializes holiday
 * evaluation and the shared activeHolidayList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DayOfWeek = GalleLin.Common.DayOfWeek;
using HardwareType = GalleLin.Common.HardwareType;
using HolidayOccurrence = GalleLin.Common.HolidayOccurrence;
using HolidayType = GalleLin.Common.HolidayType;
using Month = GalleLin.Common.Month;
using TimePeriod = GalleLin.DataProvider.Models.MillenniumNet.TimePeriod;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using Helpers = GalleLin.Common.Helpers;

namespace GalleLin.Communicators.DcdCommunicator
{
    //  ##     ##  #######  ##       ####  ########     ###    ##    ##
    //  ##     ## ##     ## ##        ##  ##     ##   ## ##   ##   ##
    //  ##     ## ##     ## ##        ##  ##     ##  ##   ##  ##  ##
    //  ######### ##     ## ##        ##  ##     ## ##     ## #####
    //  ##     ## ##     ## ##        ##  ##     ## ######### ##  ##
    //  ##     ## ##     ## ##        ##  ##     ## ##     ## ##   ##
    //  ##     ##  #######  ######## ####  ########  ##     ## ##    ##

    class Holiday
    {
        public int ID { get; private set; }

        /// <summary>
        /// Length in days. A holiday covers Duration days from its start date, and the manager
        /// treats a Duration of 1 as a single-day holiday and anything longer as a vacation
        /// candidate.
        /// </summary>
        public int Duration { get; private set; }

        /// <summary>
        /// IDs of the holiday lists this holiday belongs to. They are marked active while the
        /// holiday is in force.
        /// </summary>
        private List<int> holidayList = new List<int>();
        /// <summary>
        /// Tenants this holiday applies to. An entry of 0 extends it to every nonzero tenant.
        /// </summary>
        private List<int> tenantList = new List<int>();

        /// <summary>
        /// Start date. For Relative and Annual holidays, IsActive overwrites it with the date in
        /// the year being checked.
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
        /// Returns whether dateTime falls within Duration days of this holiday's start. If it does,
        /// each of the holiday's list IDs is added to activeHolidayList, and entries already there
        /// are left as they are.
        /// </summary>
        public bool IsActive(DateTime dateTime, Dictionary<int /*HolidayListID*/, bool> activeHolidayList, int tenantID)
        {
            var isActive = false;
            // Tenant 0 matches only a holiday that lists 0 itself. Any other tenant matches its
            // own ID or a 0 entry.
            if (tenantList.Contains(tenantID) || ((tenantID != 0) && tenantList.Contains(0)))
            {
                var checkActive = false;
                // Relative and Annual holidays get their start date recomputed for dateTime's year
                // and count only if the helper reports a date. Range holidays keep their stored
                // date. Any other type never counts.
                switch (holidayType)
                {
                    case HolidayType.Relative:
                        checkActive = Helpers.GetRelativeHoliday(out holidayDate, dateTime.Year, Month, Week, Occurrence);
                        break;
                    case HolidayType.Annual:
                        checkActive = Helpers.GetAnnualHoliday(out holidayDate, dateTime.Year, holidayDate.Month, holidayDate.Day);
                        break;
                    case HolidayType.Range:
                        checkActive = true;
                        break;
                }

                if (checkActive)
                {
                    // Example: an Annual holiday on 30 December lasting 5 days, checked on 2
                    // January, gives a negative span against this year's date. The span is then
                    // taken from the previous year's 30 December, which gives 3 days and falls
                    // within the duration.
                    var timeSpan = dateTime.Date - holidayDate;
                    // A holiday that began late last year may still run on into this year.
                    if (timeSpan.Days < 0 && (holidayType == HolidayType.Relative && Helpers.GetRelativeHoliday(out DateTime previousDate, dateTime.Year - 1, Month, Week, Occurrence)
                        || (holidayType == HolidayType.Annual && Helpers.GetAnnualHoliday(out previousDate, dateTime.Year - 1, holidayDate.Month, holidayDate.Day))))
                        timeSpan = dateTime.Date - previousDate;
                    // Days 0 through Duration − 1 count, so a Duration of 0 or less never matches.
                    if (timeSpan.Days >= 0 && timeSpan.Days < Duration)
                    {
                        foreach (var holidayID in holidayList)
                        {
                            if (!activeHolidayList.ContainsKey(holidayID))
                                activeHolidayList.Add(holidayID, true);
                        }

                        isActive = true;
                    }
                }
            }
            return isActive;
        }

        public bool IsValid()
        {
            return true;
        }
    }



    //  ######## #### ##     ## ########    ########  ######## ########  ####  #######  ########
    //     ##     ##  ###   ### ##          ##     ## ##       ##     ##  ##  ##     ## ##     ##
    //     ##     ##  #### #### ##          ##     ## ##       ##     ##  ##  ##     ## ##     ##
    //     ##     ##  ## ### ## ######      ########  ######   ########   ##  ##     ## ##     ##
    //     ##     ##  ##     ## ##          ##        ##       ##   ##    ##  ##     ## ##     ##
    //     ##     ##  ##     ## ##          ##        ##       ##    ##   ##  ##     ## ##     ##
    //     ##    #### ##     ## ########    ##        ######## ##     ## ####  #######  ########

    class SimpleTimePeriod
    {
        private int ID;
        private int Start; // minutes from start day
        private int Stop; // minutes from start day
        /// <summary>
        /// Indexed by System.DayOfWeek, with Sunday at 0.
        /// </summary>
        private bool[] Days = new bool[7];
        /// <summary>
        /// Holiday answer used for DCD hardware in place of the holiday list check.
        /// </summary>
        private bool DCDAllHolidays;
        private List<int> holidayList = new List<int>();

        /// <summary>
        /// Builds one window from a time period item row, taking only the day and holiday list rows
        /// whose TimePeriodItemID matches this item. Seconds in TimeFrom and TimeTo are dropped.
        /// </summary>
        public SimpleTimePeriod(TimePeriodItem timePeriodRow,
                                IList<TimePeriodItemDay> timePeriodDaySet,
                                IList<TimePeriodItemHoliday> holidaySet,
                                Dictionary<int /*HolidayListID*/, bool> activeHolidayList)

        {
            ID = timePeriodRow.ID;
            var timeFrom = timePeriodRow.TimeFrom;
            var timeTo = timePeriodRow.TimeTo;
            Start = timeFrom.Hour * 60 + timeFrom.Minute;
            Stop = timeTo.Hour * 60 + timeTo.Minute;
            DCDAllHolidays = timePeriodRow.AllHolidays;
            foreach (var day in timePeriodDaySet.Where((day) => { return day.TimePeriodItemID == ID; }))
            {
                var daytype = day.DayTypeID;
                switch (daytype)
                {
                    case DayOfWeek.AllDays:
                        foreach (System.DayOfWeek dow in Enum.GetValues(typeof(System.DayOfWeek)))
                            Days[(int)dow] = true;
                        break;
                    // Covers Monday through Friday, because the loop stops before Saturday.
                    case DayOfWeek.Workdays:
                        for (System.DayOfWeek dow = System.DayOfWeek.Monday; dow < System.DayOfWeek.Saturday; dow++)
                            Days[(int)dow] = true;
                        break;
                    case DayOfWeek.Sunday:
                    case DayOfWeek.Monday:
                    case DayOfWeek.Tuesday:
                    case DayOfWeek.Wednesday:
                    case DayOfWeek.Thursday:
                    case DayOfWeek.Friday:
                    case DayOfWeek.Saturday:
                        // A single day sets the slot at the enum value's number.
                        Days[(int)daytype] = true;
                        break;
                }
            }
            holidayList.AddRange(holidaySet.Where((row) => { return row.TimePeriodItemID == ID; }).Select((row) => { return row.HolidayListID; }));
        }

        /// <summary>
        /// Checks the time of day first and then the day or holiday rule. Stop is inclusive, so a
        /// window of 08:00–17:00 (480–1020) accepts 17:00 but not 17:01.
        /// </summary>
        public bool IsActive(HardwareType hardwareType, DateTime time, bool holidayFlag, Dictionary<int /*HolidayListID*/, bool> activeHolidayList)
        {
            int minutes = (time.Hour * 60 + time.Minute);
            if (Start <= Stop)
            {
                if ((minutes < Start) || (minutes > Stop)) return false;
            }
            else
            {
                // Overnight window example, 22:00–06:00 (Start 1320, Stop 360): times up to 06:00
                // belong to the window that began the previous evening. The previous weekday's
                // flag decides, with Sunday mapping back to Saturday, and a holiday today blocks
                // the match. Times between Stop and Start fall outside the window.
                if (minutes <= Stop)
                {
                    if (holidayFlag == true)
                        return false;
                    var day = (int)time.DayOfWeek != 0 ? (System.DayOfWeek)((int)time.DayOfWeek - 1) : System.DayOfWeek.Saturday;
                    return Days[(int)day];
                }
                else
                if (minutes < Start) return false;
            }
            // On a holiday the weekday rule is replaced. Other hardware matches when any of this
            // window's holiday lists was marked active by IsHoliday, and DCD hardware uses the
            // AllHolidays flag.
            if (holidayFlag == true)
            {
                if (hardwareType != HardwareType.DCD)
                {
                    foreach (int holidayListID in holidayList)
                    {
                        if (activeHolidayList.ContainsKey(holidayListID))
                            return true;
                    }
                }
                else
                    return DCDAllHolidays;

                return false;
            }
            else
                return Days[(int)time.DayOfWeek];
        }
    }

    //  ######## #### ##     ## ########    ########  ######## ########  ####  #######  ########
    //     ##     ##  ###   ### ##          ##     ## ##       ##     ##  ##  ##     ## ##     ##
    //     ##     ##  #### #### ##          ##     ## ##       ##     ##  ##  ##     ## ##     ##
    //     ##     ##  ## ### ## ######      ########  ######   ########   ##  ##     ## ##     ##
    //     ##     ##  ##     ## ##          ##        ##       ##   ##    ##  ##     ## ##     ##
    //     ##     ##  ##     ## ##          ##        ##       ##    ##   ##  ##     ## ##     ##
    //     ##    #### ##     ## ########    ##        ######## ##     ## ####  #######  ########

    class TimePeriod
    {
        public List<int> tenantList = new List<int>();
        private int ID;
        /// <summary>
        /// Windows that IsActive combines with OR. A period with no windows is never active.
        /// </summary>
        private List<SimpleTimePeriod> simpleTimePeriods = new List<SimpleTimePeriod>();
        /// <summary>
        /// Holiday IDs that count as vacations for this period.
        /// </summary>
        private List<int> vacationList = new List<int>();
        /// <summary>
        /// Cache for IsVacation: the day and tenant last scanned, with the result kept in
        /// activeVacationFlag.
        /// </summary>
        private DateTime checkVacationDateTime;
        private bool activeVacationFlag = false;
        private int checkVacationTenantID;

        public TimePeriod(int TimePeriodID)
        {
            ID = TimePeriodID;
        }

        public void AddSimpleTimePeriod(SimpleTimePeriod simpleTimePeriod)
        {
            simpleTimePeriods.Add(simpleTimePeriod);
        }

        public void AddVacation(int holidayID)
        {
            vacationList.Add(holidayID);
        }

        public bool IsActive(HardwareType hardwareType, DateTime time, bool holidayFlag, Dictionary<int /*HolidayListID*/, bool> activeHolidayList)
        {
            foreach (var simpleTimePeriod in simpleTimePeriods)
            {
                if (simpleTimePeriod.IsActive(hardwareType, time, holidayFlag, activeHolidayList))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns whether any vacation holiday longer than one day is in force for tenantID at
        /// time, rescanning only when the day or the tenant changes. The cached date starts at
        /// DateTime.MinValue, so a first call with a present-day time scans.
        /// </summary>
        public bool IsVacation(DateTime time, List<Holiday> holidays, int tenantID)
        {
            // Locking on the shared holidays list serializes this with TimePeriodManager.IsActive,
            // because Holiday.IsActive rewrites each holiday's stored date.
            lock (holidays)
            {
                // Days of the difference is zero for any time on the cached day, so the scan runs once
                // per day and tenant.
                if (((checkVacationDateTime - time).Days != 0) || (checkVacationTenantID != tenantID))
                {
                    checkVacationDateTime = new DateTime(time.Year, time.Month, time.Day);
                    checkVacationTenantID = tenantID;
                    activeVacationFlag = false;

                    // A local dictionary, so vacation checks leave the manager's activeHolidayList
                    // untouched.
                    var activeHolidayList = new Dictionary<int /*HolidayListID*/, bool>();
                    foreach (var holiday in holidays)
                    {
                        // Duration > 1 limits vacations to multi-day holidays that this period
                        // lists.
                        if ((holiday.Duration > 1) && vacationList.Contains(holiday.ID) && holiday.IsActive(time, activeHolidayList, tenantID) == true)
                        {
                            activeVacationFlag = true;
                        }
                    }
                }
                return activeVacationFlag;
            }
        }
    }

    class TimePeriodManager
    {
        private DCDMillenniumNet millenniumNet;
        private readonly Microsoft.Extensions.Logging.ILogger logger;
        /// <summary>
        /// Enabled time periods by ID, rebuilt by Init. IsActive adds unknown IDs as empty periods.
        /// </summary>
        private Dictionary<int, TimePeriod> timePeriods = new Dictionary<int, TimePeriod>();
        /// <summary>
        /// Holiday list IDs active on the cached day. IsHoliday refills it and
        /// SimpleTimePeriod.IsActive reads it, both under the holidays lock.
        /// </summary>
        private Dictionary<int /*HolidayListID*/, bool> activeHolidayList = new Dictionary<int, bool>();
        /// <summary>
        /// Cache key date for IsHoliday. Setting it to the default date makes the next call rescan.
        /// </summary>
        private DateTime checkHolidayDateTime;
        private int checkHolidayTenantID;
        private bool checkHolidayDCD;
        private bool activeHolidayFlag = false;
        private List<Holiday> holidays = new List<Holiday>();
        private AsyncReaderWriterLock initLock = new AsyncReaderWriterLock();
        public IList<DCDTimePeriodVacation> VacationSet { get; private set; }

        public TimePeriodManager(DCDMillenniumNet millenniumNet)
        {
            this.millenniumNet = millenniumNet;
            logger = DCDSettings.Default.ServiceProvider.GetRequiredService<Microsoft.Extensions.Logging.ILogger<TimePeriodManager>>();
        }

        /// <summary>
        /// Clears and reloads all holiday and period data while holding the write side of initLock.
        /// A failure is logged and not rethrown, and it leaves only what was loaded before it.
        /// </summary>
        public async Task Init()
        {
            try
            {
                initLock.EnterWriteLock();
                holidays.Clear();
                activeHolidayList.Clear();
                timePeriods.Clear();
                await InitHolidays();
                await InitTimePeriods();
                // Resets the holiday cache after the reload, so results computed from the old data
                // are not reused.
                checkHolidayDateTime = new DateTime();
            }
            catch (Exception err)
            {
                logger.LogError(err, $"{Helpers.GetFullName(this)}() Unexpected exception");
            }
            finally
            {
                initLock.ExitWriteLock();
            }
        }

        async Task InitHolidays()
        {
            var holidaySet = await millenniumNet.Holidays_GetListAsync();
            checkHolidayDateTime = new DateTime();
            foreach (var rowHoliday in holidaySet)
            {
                var h = new Holiday(rowHoliday);
                if (h.IsValid()) holidays.Add(h);
            }
        }

        /// <summary>
        /// Creates one TimePeriod per enabled period ID on its first item and loads that period's
        /// vacations and tenants once. It then adds a SimpleTimePeriod for each item. Items of
        /// disabled or absent periods are skipped, so those IDs later take the unknown branch of
        /// IsActive.
        /// </summary>
        async Task InitTimePeriods()
        {
            var timePeriodSet = await millenniumNet.TimePeriods_GetListAsync();
            var timePeriodItemSet = await millenniumNet.TimePeriodItems_GetListAsync();
            var timePeriodDaySet = await millenniumNet.TimePeriodItemDays_GetListAsync();
            var holidaySet = await millenniumNet.TimePeriodItemHolidayLists_GetListAsync();
            VacationSet = await millenniumNet.DCDTimePeriodVacations_GetListAsync();

            foreach (var timePeriodItemRow in timePeriodItemSet)
            {
                var TimePeriodID = timePeriodItemRow.TimePeriodID;
                if (timePeriodSet.FirstOrDefault((item) => { return ((item.ID == TimePeriodID) && item.IsEnabled); }) != default)
                {
                    TimePeriod timePeriod;
                    if (!timePeriods.TryGetValue(TimePeriodID, out timePeriod))
                    {
                        timePeriod = new TimePeriod(TimePeriodID);
                        timePeriods.Add(TimePeriodID, timePeriod);
                        foreach (var row in VacationSet.Where(v => v.TimePeriodID == TimePeriodID))
                        {
                            timePeriod.AddVacation(row.HolidayID);
                        }
                        var tennantSet = await millenniumNet.TimePeriodTenants_GetListAsync(TimePeriodID);
                        timePeriod.tenantList.AddRange(tennantSet.Select((item) => { return item.TenantID; }));
                    }
                    timePeriod.AddSimpleTimePeriod(new SimpleTimePeriod(timePeriodItemRow, timePeriodDaySet, holidaySet, activeHolidayList));
                }
            }
        }

        /// <summary>
        /// Cached per date, tenant and DCD flag (which decides the holidays that count).
        /// </summary>
        bool IsHoliday(DateTime time, HardwareType hardwareType, int tenantID)
        {
            bool isDCD = hardwareType == HardwareType.DCD;
            if (checkHolidayDateTime != time.Date || checkHolidayTenantID != tenantID || checkHolidayDCD != isDCD)
            {
                checkHolidayDateTime = time.Date;
                checkHolidayTenantID = tenantID;
                checkHolidayDCD = isDCD;
                activeHolidayFlag = false;
                activeHolidayList.Clear();

                // For DCD hardware only single-day holidays count, since longer ones are handled
                // as vacations by TimePeriod.IsVacation. Every holiday is checked, so
                // activeHolidayList collects all active lists and not just the first.
                foreach (var holiday in holidays)
                {
                    if ((hardwareType != HardwareType.DCD) || (holiday.Duration == 1))
                        if (holiday.IsActive(time, activeHolidayList, tenantID) == true)
                            activeHolidayFlag = true;
                }
            }
            return activeHolidayFlag;
        }

        /// <summary>
        /// Any ID other than 0 and -1 is looked up. For DCD hardware an active vacation makes the
        /// period inactive before its windows are checked.
        /// </summary>
        public bool IsActive(int TimePeriodID, HardwareType hardwareType, DateTime time, int tenantID)
        {
            if (TimePeriodID == 0) // never
                return false;

            if (TimePeriodID == -1) // always
                return true;

            try
            {
                initLock.EnterReadLock();
                if (timePeriods.TryGetValue(TimePeriodID, out var timePeriod))
                {
                    if (hardwareType == HardwareType.DCD)
                    {
                        if (timePeriod.IsVacation(time, holidays, tenantID) == true)
                            return false;
                    }

                    // IsHoliday runs inside the same lock as the window check, because it refills
                    // the shared activeHolidayList that the windows read.
                    lock (holidays)
                        return timePeriod.IsActive(hardwareType, time, IsHoliday(time, hardwareType, tenantID), activeHolidayList);
                }
                else
                {
                    logger.LogError("Unknown time period ID={0}", TimePeriodID);
                    // An unknown ID is logged and stored as an empty period in a new copy of the
                    // dictionary, so later calls find it and return false without logging again.
                    timePeriod = new TimePeriod(TimePeriodID);
                    lock (holidays)
                        timePeriods = new Dictionary<int, TimePeriod>(timePeriods) { [TimePeriodID] = timePeriod };
                }
            }
            catch (Exception err)
            {
                // Errors are logged, and the call then falls through to return false.
                logger.LogError(err, $"{Helpers.GetFullName(this)}({TimePeriodID}) Unexpected exception");
            }
            finally
            {
                initLock.ExitReadLock();
            }
            return false;
        }

        /// <summary>
        /// Evaluates at the current local time.
        /// </summary>
        public bool IsActive(int TimePeriodID, HardwareType hardwareType, int tenantID) => IsActive(TimePeriodID, hardwareType, DateTime.Now, tenantID);
    }
}
