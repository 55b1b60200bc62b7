/*
 * Decides whether a configured time period is active at a given moment for a tenant and hardware
 * type. TimePeriodManager.Init loads holidays and time periods from RMMillenniumNet under a writer
 * lock, building TimePeriod objects that each hold SimpleTimePeriod entries and vacation holiday
 * IDs. IsActive looks up the period under a reader lock, rules out RetCrt hardware during a
 * multi-day vacation, works out the day's holiday state and then asks the simple periods. Holiday
 * and vacation results are cached per day and tenant in shared fields, so the calls that use them
 * are serialized by locking activeHolidayList.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using DayOfWeek = System.DayOfWeek;

namespace GalleLin.Services.RoutingManager
{
    /// <summary>
    /// One time period, active when any of its simple periods is, plus the holiday IDs that
    /// IsVacation treats as vacations for it.
    /// </summary>
    internal class TimePeriod
    {
        private int ID;
        /// <summary>
        /// checkVacationDateTime, checkVacationTenantID and activeVacationFlag form the one-entry
        /// cache of IsVacation; callers must serialize access, as TimePeriodManager.IsActive does
        /// by locking activeHolidayList.
        /// </summary>
        private DateTime checkVacationDateTime;
        private int checkVacationTenantID;
        private bool activeVacationFlag = false;
        private List<SimpleTimePeriod> simpleTimePeriods = new List<SimpleTimePeriod>();
        private List<int> vacationList = new List<int>();
        internal List<int> tenantList = new List<int>();

        internal TimePeriod(int TimePeriodID)
        {
            ID = TimePeriodID;
        }

        internal void AddSimpleTimePeriod(SimpleTimePeriod simpleTimePeriod)
        {
            simpleTimePeriods.Add(simpleTimePeriod);
        }

        internal void AddVacation(int holidayID)
        {
            vacationList.Add(holidayID);
        }

        /// <summary>
        /// Returns true as soon as one simple period is active; with no simple periods the period
        /// is never active.
        /// </summary>
        internal bool IsActive(HardwareType hardwareType, DateTime time, bool holidayFlag, Dictionary<int, bool> activeHolidayList)
        {
            foreach(SimpleTimePeriod item in simpleTimePeriods)
            {
                if(item.IsActive(hardwareType, time, holidayFlag, activeHolidayList))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The result is cached per calendar day and tenant, so the holiday list is scanned once per
        /// date and tenant.
        /// </summary>
        internal bool IsVacation(DateTime time, List<Holiday> holidays, int tenantID)
        {
            // On a cache miss the holiday list is rescanned; only holidays longer than one day
            // that are listed as vacations for this period count, so a single-day holiday never
            // makes a vacation.
            if(checkVacationDateTime != time.Date || checkVacationTenantID != tenantID)
            {
                checkVacationDateTime = new DateTime(time.Year, time.Month, time.Day);
                checkVacationTenantID = tenantID;
                activeVacationFlag = false;
                // This dictionary only collects the holiday-list marks that Holiday.IsActive
                // writes and is then dropped, so vacation checks leave the manager's shared
                // activeHolidayList untouched.
                Dictionary<int, bool> activeHolidayList = new Dictionary<int, bool>();
                foreach(Holiday item in holidays)
                {
                    if(item.Duration > 1 && vacationList.Contains(item.ID) && item.IsActive(time, activeHolidayList, tenantID))
                    {
                        activeVacationFlag = true;
                    }
                }
            }

            return activeVacationFlag;
        }

    }

    /// <summary>
    /// One holiday row with its type, recurrence rule, length in days, the holiday lists it belongs
    /// to and the tenants it applies to.
    /// </summary>
    internal class Holiday
    {
        private List<int> holidayList = new List<int>();
        private List<int> tenantList = new List<int>();
        internal int ID { get; private set; }
        private DateTime holidayDate;
        private HolidayType holidayType;
        private Month Month;
        private DayOfWeek Week;
        private HolidayOccurrence Occurrence;
        internal int Duration { get; private set; }

        internal Holiday(DataProvider.Models.MillenniumNet.Holiday dataRow)
        {
            ID = dataRow.ID;
            // A missing date becomes DateTime.MinValue; Relative and Annual holidays overwrite
            // this field each time IsActive resolves their date for a year.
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
        /// Marks every holiday list this holiday belongs to in activeHolidayList and returns true
        /// when dateTime falls within Duration days from the holiday's start date for the current
        /// year, or for the previous year when this year's start is later than dateTime.
        /// </summary>
        internal bool IsActive(DateTime dateTime, Dictionary<int, bool> activeHolidayList, int tenantID)
        {
            bool activeHolidayFlag = false;
            // A holiday listed for the tenant applies, and one listed for tenant 0 also applies to
            // every nonzero tenant. Relative and Annual holidays must also resolve to a date in
            // dateTime's year through Helpers, while Weekly holidays use the stored date as it is.
            if( (tenantList.Contains(tenantID) || (tenantID != 0 && tenantList.Contains(0))) && 
                (holidayType == HolidayType.Relative && Helpers.GetRelativeHoliday(out holidayDate, dateTime.Year, Month, Week, Occurrence)
                || holidayType == HolidayType.Weekly
                || (holidayType == HolidayType.Annual && Helpers.GetAnnualHoliday(out holidayDate, dateTime.Year, holidayDate.Month, holidayDate.Day))))
            {
                TimeSpan ts = dateTime.Date - holidayDate;
                // If this year's date is still ahead, the previous year's date is used instead, so
                // a holiday spanning New Year stays active. Example: Duration 3 with dates
                // resolved to Dec 31, 2024 and Dec 31, 2023; on Jan 1, 2024 ts is -365 days, then
                // 1 day, which lies in 0..2, so it is active. Weekly holidays get no previous-year
                // retry.
                if (ts.Days < 0 && (holidayType == HolidayType.Relative && Helpers.GetRelativeHoliday(out DateTime previousDate, dateTime.Year - 1, Month, Week, Occurrence)
                    || (holidayType == HolidayType.Annual && Helpers.GetAnnualHoliday(out previousDate, dateTime.Year - 1, holidayDate.Month, holidayDate.Day))))
                {
                    ts = dateTime.Date - previousDate;
                }
                // Days are counted from the start date inclusive, so a Duration of 1 covers only
                // that day and a Duration of 0 or less never matches.
                if(ts.Days >= 0 && ts.Days < Duration)
                {
                    // Existing keys are left alone, so overlapping holidays that share a list do
                    // not throw on duplicates.
                    foreach(int item in holidayList)
                    {
                        if (!activeHolidayList.ContainsKey(item))
                        {
                            activeHolidayList.Add(item, true);
                        }
                    }
                    activeHolidayFlag = true;
                }
            }
            return activeHolidayFlag;
        }

        internal bool IsValid()
        {
            return true;
        }
    }

    /// <summary>
    /// Owns the loaded holidays and time periods and answers activity queries against them; the
    /// caches below are shared by all callers.
    /// </summary>
    internal class TimePeriodManager
    {
        private RMMillenniumNet millenniumNet;
        private ILogger logger;
        private Dictionary<int, TimePeriod> timePeriods = new Dictionary<int, TimePeriod>();
        /// <summary>
        /// The same instance is given to every SimpleTimePeriod at init and is cleared and refilled
        /// by IsHoliday, so it is emptied rather than replaced; it is also the lock object for the
        /// caches.
        /// </summary>
        private Dictionary<int, bool> activeHolidayList = new Dictionary<int, bool>();
        private List<Holiday> holidays = new List<Holiday>();
        /// <summary>
        /// checkHolidayDateTime, checkHolidayTenantID, checkHolidayRetCrt and activeHolidayFlag
        /// form the one-entry cache of IsHoliday.
        /// </summary>
        private DateTime checkHolidayDateTime = new DateTime();
        private int checkHolidayTenantID;
        private bool checkHolidayRetCrt;
        private bool activeHolidayFlag = false;
        /// <summary>
        /// Init takes this lock as writer and IsActive as reader, so lookups never see the tables
        /// half rebuilt.
        /// </summary>
        ReaderWriterLock initLock = new ReaderWriterLock();

        internal TimePeriodManager(ILoggerFactory loggerFactory, RMMillenniumNet millenniumNet)
        {
            this.millenniumNet = millenniumNet;
            logger = loggerFactory.CreateLogger<ILoggerFactory>();
        }

        /// <summary>
        /// Reloads everything and replaces earlier contents; any exception is logged and swallowed,
        /// leaving the tables with whatever was loaded before the failure.
        /// </summary>
        internal void Init()
        {
            try
            {
                initLock.AcquireWriterLock(Timeout.Infinite);
                holidays.Clear();
                activeHolidayList.Clear();
                timePeriods.Clear();
                InitHolidays();
                InitTimePeriods();
                // Resetting the cache date makes the next IsHoliday call rescan the new holidays
                // and refill activeHolidayList.
                checkHolidayDateTime = new DateTime();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unexpected exception into TimePeriodManager.Init");
            }
            finally
            {
                initLock.ReleaseWriterLock();
            }
        }

        internal bool IsActive(int TimePeriodID, HardwareType hardwareType, DateTime time, int tenantID)
        {
            // ID 0 means never active and -1 always active; neither takes the lock or needs a
            // loaded period.
            if(TimePeriodID == 0)
            {
                return false;
            }
            if(TimePeriodID == -1)
            {
                return true;
            }
            try
            {
                initLock.AcquireReaderLock(Timeout.Infinite);
                if (timePeriods.TryGetValue(TimePeriodID, out TimePeriod item))
                {
                    // IsVacation and IsHoliday both update cached state, so concurrent readers are
                    // serialized here.
                    lock (activeHolidayList)
                    {
                        // RetCrt hardware is inactive on any day inside a multi-day vacation
                        // listed for this period.
                        if (hardwareType == HardwareType.RetCrt && item.IsVacation(time, holidays, tenantID))
                        {
                            return false;
                        }
                        // IsHoliday runs first, as an argument, so activeHolidayList already
                        // reflects this date and tenant when the simple periods are checked; for
                        // RetCrt only single-day holidays count there.
                        return item.IsActive(hardwareType, time, IsHoliday(time, hardwareType, tenantID), activeHolidayList);
                    }
                }
                // An ID with no loaded period, such as a disabled period or one without items, is
                // logged and registered as an empty period, which later calls find and report as
                // inactive without logging again.
                logger.LogError("Unknown time period ID={0}", TimePeriodID);
                item = new TimePeriod(TimePeriodID);
                timePeriods.Add(TimePeriodID, item);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unexpected exception into TimePeriodManager.IsActive({0})", TimePeriodID);
            }
            finally
            {
                initLock.ReleaseReaderLock();
            }
            return false;
        }

        /// <summary>
        /// Uses only the first tenant and the current local time; a null or empty tenant list means
        /// inactive.
        /// </summary>
        internal bool IsActive(int TimePeriodID, HardwareType hardwareType, List<int> tenants)
        {
            if(tenants == null || tenants.Count == 0)
            {//The object can be only legal one tenant at the same time!!!
                return false;
            }
            return IsActive(TimePeriodID, hardwareType, DateTime.Now, tenants[0]);
        }

        private void InitHolidays()
        {
            IList<DataProvider.Models.MillenniumNet.Holiday> holidaysList = millenniumNet.Holidays_GetList(null, null);
            checkHolidayDateTime = new DateTime();
            foreach(DataProvider.Models.MillenniumNet.Holiday item in holidaysList)
            {
                Holiday holiday = new Holiday(item);
                // IsValid always returns true, so every row is kept.
                if (holiday.IsValid())
                {
                    holidays.Add(holiday);
                }
            }
        }

        private void InitTimePeriods()
        {
            IList<DataProvider.Models.MillenniumNet.TimePeriod> timePeriodList = millenniumNet.TimePeriods_GetList();
            IList<TimePeriodItem> simpleTimePeriodList = millenniumNet.TimePeriodItems_GetList();
            IList<TimePeriodItemDay> simpleTimePeriodDayList = millenniumNet.TimePeriodItemDays_GetList();
            IList<TimePeriodItemHoliday> simpleTimePeriodHolidayList = millenniumNet.TimePeriodItemHolidayLists_GetList();
            IList<DCDTimePeriodVacation> vacations = millenniumNet.DCDTimePeriodVacations_GetList();

            // A period enters the table only if it is enabled and has at least one item; its
            // vacations and tenants are attached when its first item is seen, with one tenant
            // query per period.
            foreach (TimePeriodItem simpleTimePeriodItem in simpleTimePeriodList)
            {
                int TimePeriodID = simpleTimePeriodItem.TimePeriodID;
                if(timePeriodList.FirstOrDefault(item => item.ID == TimePeriodID && item.IsEnabled == true) != null)
                {
                    if (!timePeriods.TryGetValue(TimePeriodID, out TimePeriod timePeriod))
                    {
                        timePeriod = new TimePeriod(TimePeriodID);
                        timePeriods.Add(TimePeriodID, timePeriod);
                        foreach (DCDTimePeriodVacation vacation in vacations.Where(v => v.TimePeriodID == TimePeriodID))
                        {
                            timePeriod.AddVacation(vacation.HolidayID);
                        }
                        var tpTenants = millenniumNet.TimePeriodTenants_GetList(TimePeriodID);
                        timePeriod.tenantList.AddRange(tpTenants.Select(item=>item.TenantID));
                    }
                    timePeriod.AddSimpleTimePeriod(new SimpleTimePeriod(simpleTimePeriodItem, 
                        simpleTimePeriodDayList, simpleTimePeriodHolidayList, activeHolidayList));
                }
            }
        }

        /// <summary>
        /// The result is cached per date, tenant and RetCrt flag in checkHolidayDateTime and
        /// activeHolidayList, shared by all callers.
        /// </summary>
        private bool IsHoliday(DateTime time, HardwareType hardwareType, int tenantID)
        {
            bool isRetCrt = hardwareType == HardwareType.RetCrt;
            // The RetCrt flag is part of the key because RetCrt hardware counts only single-day
            // holidays, so the two kinds of query can differ for the same day.
            if (checkHolidayDateTime != time.Date || checkHolidayTenantID != tenantID || checkHolidayRetCrt != isRetCrt)
            {
                checkHolidayDateTime = time.Date;
                checkHolidayTenantID = tenantID;
                checkHolidayRetCrt = isRetCrt;
                activeHolidayFlag = false;
                activeHolidayList.Clear();
                foreach(Holiday holiday in holidays)
                {
                    // For RetCrt hardware, multi-day holidays are left to IsVacation.
                    if (hardwareType == HardwareType.RetCrt && holiday.Duration != 1)
                    {
                        continue;
                    }
                    if(holiday.IsActive(time, activeHolidayList, tenantID))
                    {
                        activeHolidayFlag = true;
                    }
                }
            }
            return activeHolidayFlag;
        }
    }
}
