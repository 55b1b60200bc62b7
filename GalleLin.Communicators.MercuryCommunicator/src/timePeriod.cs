/*
 * Builds controller time-zone schedules from the database and also decides in software whether a
 * schedule is active at a given moment. TimePeriod loads one period's items, day flags and
 * holiday-list flags when it is constructed. Its Download packs those into at most twelve
 * intervals of an SCP_CMND, sends it through Driver.Command, then sends a refresh command chained
 * to the returned Tag; Remove sends the same configuration with mode Off. TimePeriodManager loads
 * every enabled period and every holiday once in Init, then answers IsActive under one exclusive
 * lock, because each answer can rewrite its per-day holiday and vacation caches. In both classes,
 * ID 0 means never active and ID -1 means always active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;
using Microsoft.Extensions.Logging;


namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Holds one stored time period as a list of Period entries. They are loaded once in the
    /// constructor and later turned into a controller time-zone command by Download.
    /// </summary>
    internal sealed class TimePeriod : ISystem
    {
        public const int MercuryAlways = 1;
        public const int MercuryNever = 2;

        private readonly Microsoft.Extensions.Logging.ILogger<TimePeriod> _logger = CommunicatorSettings.Default.GetLogger<TimePeriod>();
        private List<Period> _listPeriods = new List<Period>();
        /// <summary>
        /// Fixed at construction. _Load uses it for every query, and Download uses it to choose
        /// between Off, On and Scan.
        /// </summary>
        private readonly int _ID;
        private readonly MercuryMillenniumNet _sqlConn;

        public int ID
        {
            get { return _ID; }
        }
        /// <summary>
        /// Returns the live list rather than a copy, so callers see the same Period objects that
        /// _Load built.
        /// </summary>
        public IEnumerable<Period> Fields
        {
            get { return _listPeriods; }
        }

        /// <summary>
        /// _Load runs immediately, so constructing a TimePeriod queries the database. It throws
        /// InvalidOperationException when no row exists for the ID, and a disabled period leaves
        /// Fields empty.
        /// </summary>
        public TimePeriod(MercuryMillenniumNet sqlConn, int timePeriodID)
        {
            _sqlConn = sqlConn;
            _ID = timePeriodID;
            _Load();
        }
        public Tag Download(Controller controller, short number, Tag parentTag)
        {
            if (controller == null || parentTag == null)
            {
                throw new ArgumentNullException("TimePeriod.Download(): controller or parentTag is null");
            }

            // Declare
            // ====
            SCP_CMND cmnd = new SCP_CMND();

            // Set command
            // ====
            cmnd.command = CommandType.TimezoneCfg;

            //  Set controller address
            // ====
            cmnd.cu.scp_timezone.nScpID = controller.Scp;

            // Set time Zone number
            // ====
            cmnd.cu.scp_timezone.number = number;

            // Set mode
            // ====
            if (ID == 0)
            {
                // ID 0 is sent as mode Off with no intervals, so any stored items are ignored.
                cmnd.cu.scp_timezone.mode = TzMode.Off;
                cmnd.cu.scp_timezone.intervals = 0;
            }
            else if (ID == -1)
            {
                // ID -1 is sent as mode On with no intervals, so the zone is active at all times.
                cmnd.cu.scp_timezone.mode = TzMode.On;
                cmnd.cu.scp_timezone.intervals = 0;
            }
            else
            {
                // In Scan mode each Period fills one interval slot through _SetTimePeriod, and i
                // is the zero-based slot index.
                cmnd.cu.scp_timezone.mode = TzMode.Scan;
                short i = 0;
                foreach (Period period in Fields)
                {
                    _SetTimePeriod(i, ref cmnd.cu.scp_timezone, period);
                    ++i;
                    // The check runs after the increment. Once twelve slots are filled the loop
                    // logs and stops, so later Periods are not sent and _SetTimePeriod never
                    // receives an index above 11.
                    if (i >= Settings.TimePeriod.MaxIntervals)
                    {
                        _logger.LogError(string.Format("TimePeriod.Download(): interval is {0}, max intervals:0-{1}", i, Settings.TimePeriod.MaxIntervals - 1));
                        break;
                    }
                }
                // Records how many slots were filled. Three periods give 3, and an empty list
                // gives Scan with 0 intervals.
                cmnd.cu.scp_timezone.intervals = i;
            }

            // Send command
            // ====
            Tag tag = Driver.Command(ref cmnd, controller.Scp, parentTag);
            // A null tag counts as a failed send. The exception also means the refresh command
            // below is never issued.
            if (tag == null)
            {
                throw new InvalidOperationException(string.Format("TimePeriod.Download(): Download TimePeriod is failed. controller:{0}, timeperiod:{1}, number:{2}",
                    controller.ID, ID, number));
            }

            // Refresh timezone in controller
            // ====
            SCP_CMND cmnd1 = new SCP_CMND();
            // Asks the controller to refresh the same zone number on the same SCP. Passing the
            // configuration tag as the parent links this command to it.
            cmnd1.command = CommandType.TimezoneCtrlCmnd;
            cmnd1.cu.tz_ctl.scp_number = controller.Scp;
            cmnd1.cu.tz_ctl.tz_number = number;
            cmnd1.cu.tz_ctl.command = TzCommand.Refresh;
            // Don't need to check result
            Driver.Command(ref cmnd1, controller.Scp, tag);
            
            // OK
            // ====
            return tag;
        }
        /// <summary>
        /// Needs no loaded data, so it is static. It clears a zone number by writing mode Off with
        /// zero intervals, the same form Download uses for ID 0.
        /// </summary>
        public static Tag Remove(Controller controller, short number, Tag parentTag)
        {
            // Declare
            // ====
            SCP_CMND cmnd = new SCP_CMND();

            // Set command
            // ====
            cmnd.command = CommandType.TimezoneCfg;

            // Set controller address
            // ====
            cmnd.cu.scp_timezone.nScpID = controller.Scp;

            // Set time Zone number
            // ====
            cmnd.cu.scp_timezone.number = number;

            // Set mode
            // ====
            cmnd.cu.scp_timezone.intervals = 0;
            cmnd.cu.scp_timezone.mode = TzMode.Off;

            // Send command
            // ====
            Tag tag = Driver.Command(ref cmnd, controller.Scp, parentTag);
            // As in Download, a null tag means the command failed, and the caller gets an
            // exception instead of a tag.
            if (tag == null)
            {
                throw new InvalidOperationException(string.Format("TimePeriod.Remove(): Remove TimePeriod is failed. controller:{0}, number:{1}",
                    controller.ID, number));
            }

            // OK
            // ====
            return tag;
        }
        /// <summary>
        /// Converts one Period into minute-of-day bounds. It writes them, with the period's day
        /// mask, into one of the fixed fields i1 to i12, chosen by interval.
        /// </summary>
        private void _SetTimePeriod(int interval, ref CC_SCP_TZ tz, Period period)
        {
            // Subtracting the same day at midnight, with its seconds and milliseconds kept, leaves
            // only hours and minutes, so TotalMinutes is whole. For example, 08:30:15 gives
            // i_start 510.
            TimeSpan future = period.From - new DateTime(period.From.Year, period.From.Month, period.From.Day, 0, 0, period.From.Second, period.From.Millisecond);
            short i_start = (short)future.TotalMinutes;

            TimeSpan next = period.To - new DateTime(period.To.Year, period.To.Month, period.To.Day, 0, 0, period.To.Second, period.To.Millisecond);
            // The end is stored one minute early, as the last minute inside the interval. A To of
            // 17:00 gives 1020 minutes and i_end 1019.
            short i_end = (short)(next.TotalMinutes - 1);

            // The struct has twelve separate named interval fields rather than an array, so each
            // index needs its own case: 0 fills i1 and 11 fills i12.
            switch (interval)
            {
                case 0:
                    tz.i1.i_days = period.Days;
                    tz.i1.i_start = i_start;
                    tz.i1.i_end = i_end;
                    break;
                case 1:
                    tz.i2.i_days = period.Days;
                    tz.i2.i_start = i_start;
                    tz.i2.i_end = i_end;
                    break;
                case 2:
                    tz.i3.i_days = period.Days;
                    tz.i3.i_start = i_start;
                    tz.i3.i_end = i_end;
                    break;
                case 3:
                    tz.i4.i_days = period.Days;
                    tz.i4.i_start = i_start;
                    tz.i4.i_end = i_end;
                    break;
                case 4:
                    tz.i5.i_days = period.Days;
                    tz.i5.i_start = i_start;
                    tz.i5.i_end = i_end;
                    break;
                case 5:
                    tz.i6.i_days = period.Days;
                    tz.i6.i_start = i_start;
                    tz.i6.i_end = i_end;
                    break;
                case 6:
                    tz.i7.i_days = period.Days;
                    tz.i7.i_start = i_start;
                    tz.i7.i_end = i_end;
                    break;
                case 7:
                    tz.i8.i_days = period.Days;
                    tz.i8.i_start = i_start;
                    tz.i8.i_end = i_end;
                    break;
                case 8:
                    tz.i9.i_days = period.Days;
                    tz.i9.i_start = i_start;
                    tz.i9.i_end = i_end;
                    break;
                case 9:
                    tz.i10.i_days = period.Days;
                    tz.i10.i_start = i_start;
                    tz.i10.i_end = i_end;
                    break;
                case 10:
                    tz.i11.i_days = period.Days;
                    tz.i11.i_start = i_start;
                    tz.i11.i_end = i_end;
                    break;
                case 11:
                    tz.i12.i_days = period.Days;
                    tz.i12.i_start = i_start;
                    tz.i12.i_end = i_end;
                    break;
                // An index outside 0 to 11 is only logged, and the struct is left unchanged.
                default:
                    _logger.LogError(string.Format("interval {0} is undefined", interval));
                    break;
            }
        }
        /// <summary>
        /// Rebuilds _listPeriods for ID. Items are read only when the period row exists and
        /// IsEnabled is true. One tenant list is read per load and the same list object is given to
        /// every Period created here.
        /// </summary>
        private void _Load()
        {
            // Clear
            _listPeriods.Clear();

            // Load time period
            GalleLin.DataProvider.Models.MillenniumNet.TimePeriod timePeriod = _sqlConn.TimePeriods_GetList(ID, null).FirstOrDefault();
            if (timePeriod == null)
            {
                throw new InvalidOperationException(string.Format("TimePeriod._Load(): TimePeriod {0} is not found", ID));
            }

            // Load periods
            if (timePeriod.IsEnabled == true)
            {
                // Tenants
                List<int> tenants = _sqlConn.TimePeriodTenants_GetList(ID).Select(row => { return row.TenantID; }).ToList();

                // Periods
                foreach (TimePeriodItem timePeriodItem in _sqlConn.TimePeriodItems_GetList(ID))
                {
                    // Get from and to
                    DateTime timeFrom = new DateTime(2000, 1, 1, 0, 0, 0);
                    // All-day items use a fixed span from 00:00:00 to 23:59:59. The date part does
                    // not matter, because _SetTimePeriod keeps only the time of day.
                    DateTime timeTo = new DateTime(2000, 1, 1, 23, 59, 59);
                    if (timePeriodItem.AllDay == false)
                    {
                        // DateTime.MinValue is passed as the default value; its time of day is
                        // midnight, which _SetTimePeriod would turn into minute 0.
                        timeFrom = Converter.ToDateTime(timePeriodItem.TimeFrom, DateTime.MinValue);
                        timeTo = Converter.ToDateTime(timePeriodItem.TimeTo, DateTime.MinValue);
                    }

                    // Days
                    MercDaysType days = _LoadDays(timePeriodItem.ID);

                    // Add
                    _listPeriods.Add(new Period(timeFrom, timeTo, days, tenants));
                }
            }
        }
        /// <summary>
        /// Builds the MercDaysType mask for one item by OR-ing bits from its day rows and its
        /// holiday-list rows. Overlapping rows such as AllDays plus Monday only set the same bits
        /// again. The argument is an item ID, not a period ID.
        /// </summary>
        private MercDaysType _LoadDays(int simlpeTimePeriodID)
        {
            // Days
            MercDaysType days = MercDaysType.None;
            foreach (TimePeriodItemDay dayRow in _sqlConn.TimePeriodItemDays_GetList(simlpeTimePeriodID))
            {
                // The stored day type is converted to the common day enum before matching.
                // WorkingDays maps to the Monday_Friday mask.
                switch (Converter.ToEnum<GalleLin.Common.DayOfWeek>(dayRow.DayTypeID))
                {
                    case GalleLin.Common.DayOfWeek.AllDays:
                        days |= MercDaysType.AllDays;
                        break;
                    case GalleLin.Common.DayOfWeek.WorkingDays:
                        days |= MercDaysType.Monday_Friday;
                        break;
                    case GalleLin.Common.DayOfWeek.Sunday:
                        days |= MercDaysType.Sunday;
                        break;
                    case GalleLin.Common.DayOfWeek.Monday:
                        days |= MercDaysType.Monday;
                        break;
                    case GalleLin.Common.DayOfWeek.Tuesday:
                        days |= MercDaysType.Tuesday;
                        break;
                    case GalleLin.Common.DayOfWeek.Wednesday:
                        days |= MercDaysType.Wednesday;
                        break;
                    case GalleLin.Common.DayOfWeek.Thursday:
                        days |= MercDaysType.Thursday;
                        break;
                    case GalleLin.Common.DayOfWeek.Friday:
                        days |= MercDaysType.Friday;
                        break;
                    case GalleLin.Common.DayOfWeek.Saturday:
                        days |= MercDaysType.Saturday;
                        break;
                    // An unrecognised day type adds no bit and only logs.
                    default:
                        _logger.LogError(string.Format("TimePeriod._LoadDays(): Unknown day {0}", Converter.ToEnum<GalleLin.Common.DayOfWeek>(dayRow.DayTypeID)));
                        break;
                }
            }
            // The holiday lists are read once for the item, whether or not it has day rows.
            foreach (TimePeriodItemHoliday holidayListRow in _sqlConn.TimePeriodItemHolidayLists_GetList(simlpeTimePeriodID))
            {
                int holidayList = holidayListRow.HolidayListID;
                // Only holiday list IDs 1 to 4 map to Holiday1 to Holiday4. Any other ID is logged
                // and adds nothing.
                switch (holidayList)
                {
                    case 1:
                        days |= MercDaysType.Holiday1;
                        break;
                    case 2:
                        days |= MercDaysType.Holiday2;
                        break;
                    case 3:
                        days |= MercDaysType.Holiday3;
                        break;
                    case 4:
                        days |= MercDaysType.Holiday4;
                        break;
                    default:
                        _logger.LogError(string.Format("TimePeriod._LoadDays(): Unknown Holiday List {0}", holidayList));
                        break;
                }
            }
            // An empty mask is logged but still returned, so the interval is sent with no days
            // set.
            if ((short)days == 0)
            {
                _logger.LogError("TimePeriod._LoadDays(): TimePeriod: days is none");
            }
            return days;
        }
        #region Private class - Period
        /// <summary>
        /// From, To and Days are fixed once built. Tenants is a public field holding the list
        /// shared across one load.
        /// </summary>
        internal sealed class Period
        {
            public DateTime From { get; private set; }
            public DateTime To { get; private set; }
            public MercDaysType Days { get; private set; }
            public List<int> Tenants;
            public Period(DateTime timeFrom, DateTime timeTo, MercDaysType days, List<int> tenants)
            {
                From = timeFrom;
                To = timeTo;
                Days = days;
                Tenants = tenants;
            }
        }
        #endregion
    }

    /// <summary>
    /// Evaluates schedules in memory rather than on a controller. Init takes a snapshot of periods
    /// and holidays, and IsActive combines the vacation, holiday and day-and-time checks.
    /// </summary>
    public class TimePeriodManager
    {
        /// <summary>
        /// Represents one period item. It holds a minute-of-day range, a seven-entry day mask
        /// indexed by System.DayOfWeek (Sunday is 0), the holiday list IDs it belongs to, and the
        /// flag used for door controllers on holidays.
        /// </summary>
        private class SimpleTimePeriod
        {
            private int ID;
            private int Start;
            private int Stop;
            private bool DCDAllHolidays;
            private bool[] Days = new bool[7];
            private List<int> holidayList = new List<int>();

            public SimpleTimePeriod(TimePeriodItem timePeriodRow, IList<TimePeriodItemDay> timePeriodDaySet, IList<TimePeriodItemHoliday> holidaySet, Dictionary<int, bool> activeHolidayList)
            {
                ID = timePeriodRow.ID;
                DateTime start = timePeriodRow.TimeFrom;
                DateTime stop = timePeriodRow.TimeTo;
                // Seconds are dropped: 22:00 gives 1320 and 06:00 gives 360. A Start larger than
                // Stop marks a range that crosses midnight.
                Start = (start.Hour * 60) + start.Minute;
                Stop = (stop.Hour * 60) + stop.Minute;
                DCDAllHolidays = timePeriodRow.AllHolidays;
                // The full day-row set for all items is passed in, and only the rows for this item
                // are applied.
                foreach (TimePeriodItemDay day in timePeriodDaySet.Where(day => day.TimePeriodItemID == ID))
                {
                    GalleLin.Common.DayOfWeek type = day.DayTypeID;
                    switch (type)
                    {
                        case GalleLin.Common.DayOfWeek.AllDays:
                            // AllDays sets all seven entries.
                            foreach (System.DayOfWeek dow in Enum.GetValues(typeof(System.DayOfWeek)))
                                Days[(int)dow] = true;
                            break;
                        case GalleLin.Common.DayOfWeek.WorkingDays:
                            // WorkingDays sets Monday (1) through Friday (5). The loop stops
                            // before Saturday.
                            for (System.DayOfWeek dow = System.DayOfWeek.Monday; dow < System.DayOfWeek.Saturday; dow++)
                                Days[(int)dow] = true;
                            break;
                        case GalleLin.Common.DayOfWeek.Sunday:
                        case GalleLin.Common.DayOfWeek.Monday:
                        case GalleLin.Common.DayOfWeek.Tuesday:
                        case GalleLin.Common.DayOfWeek.Wednesday:
                        case GalleLin.Common.DayOfWeek.Thursday:
                        case GalleLin.Common.DayOfWeek.Friday:
                        case GalleLin.Common.DayOfWeek.Saturday:
                            // A single day's common enum value is used directly as the index into
                            // Days.
                            Days[(int)type] = true;
                            break;
                    }
                }
                // These list IDs are matched against the manager's activeHolidayList when IsActive
                // runs on a holiday.
                holidayList.AddRange(
                    holidaySet
                    .Where(row => row.TimePeriodItemID == ID)
                    .Select(row => row.HolidayListID));
            }

            /// <summary>
            /// Checks the time of day first, then decides by holiday rules or by weekday.
            /// </summary>
            public bool IsActive(GalleLin.Common.HardwareType hardwareType, DateTime time, bool holidayFlag, Dictionary<int, bool> activeHolidayList)
            {
                int minutes = (time.Hour * 60) + time.Minute;
                // A normal range is inclusive at both ends. For 08:00 to 17:00 (480 to 1020),
                // 17:00 is active and 17:01 is not.
                if (Start <= Stop)
                {
                    if (minutes < Start || minutes > Stop)
                        return false;
                }
                else
                {
                    // For an overnight range of 22:00 to 06:00, a Tuesday at 03:00 (180, which is
                    // 360 or less) is judged by Monday's flag, because that night's range began on
                    // Monday. Sunday wraps back to Saturday. At 23:00 the check falls through to
                    // today's rules, and at 12:00 (720, below 1320) the result is false.
                    if (minutes <= Stop)
                    {
                        if (holidayFlag) return false;  // Jump over the midnight - 'after midnight' on holiday
                        System.DayOfWeek dayOfWeek = time.DayOfWeek == System.DayOfWeek.Sunday ? System.DayOfWeek.Saturday : time.DayOfWeek - 1;
                        return Days[(int)dayOfWeek];
                    }
                    else if (minutes < Start)
                        return false;
                }
                // On a holiday the weekday flags are ignored. Door controllers use DCDAllHolidays
                // alone. Other hardware needs one of this item's holiday lists to be present in
                // activeHolidayList.
                if (holidayFlag)
                {
                    if (hardwareType == GalleLin.Common.HardwareType.MercuryDoorController)
                        return DCDAllHolidays;
                    foreach (int holidayListID in holidayList)
                        if (activeHolidayList.ContainsKey(holidayListID))
                            return true;
                    return false;
                }
                // On a non-holiday, today's weekday flag decides.
                return Days[(int)time.DayOfWeek];
            }
        }
        /// <summary>
        /// Represents one enabled period: its items, the holiday IDs that act as vacations, and its
        /// tenants.
        /// </summary>
        private class TimePeriod
        {
            private int ID;
            /// <summary>
            /// Together with activeVacationFlag and checkVacationTenantID, this caches the
            /// IsVacation result.
            /// </summary>
            private DateTime checkVacationDateTime;
            private bool activeVacationFlag;
            private int checkVacationTenantID;

            private List<SimpleTimePeriod> simpleTimePeriods = new List<SimpleTimePeriod>();
            private List<int> vacationList = new List<int>();
            public List<int> tenantList = new List<int>();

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

            /// <summary>
            /// The period is active if any one item is active. An empty item list always gives
            /// false.
            /// </summary>
            public bool IsActive(GalleLin.Common.HardwareType hardwareType, DateTime time, bool holidayFlag, Dictionary<int, bool> activeHolidayList)
            {
                foreach (SimpleTimePeriod simpleTimePeriod in simpleTimePeriods)
                {
                    if (simpleTimePeriod.IsActive(hardwareType, time, holidayFlag, activeHolidayList))
                        return true;
                }
                return false;
            }

            /// <summary>
            /// A vacation is a holiday listed for this period that lasts more than one day.
            /// </summary>
            public bool IsVacation(DateTime time, List<Holiday> holidays, int tenantID)
            {
                // The vacation result is cached for each calendar day and tenant; the first call compares
                // against DateTime.MinValue, so the cache is filled then.
                if ((checkVacationDateTime - time).Days != 0 || checkVacationTenantID != tenantID) // if DateTime is changed
                {
                    // The cache is stored at midnight. A later call at 15:00 on the same day
                    // differs by 15 hours, so Days is 0 and the cached flag is reused. A call on
                    // the next day or later recomputes it.
                    checkVacationDateTime = new DateTime(time.Year, time.Month, time.Day);
                    checkVacationTenantID = tenantID;
                    activeVacationFlag = false;
                    // A throwaway dictionary collects the lists that Holiday.IsActive marks.
                    // Vacation checks therefore leave the manager's activeHolidayList untouched.
                    Dictionary<int, bool> activeHolidayList = new Dictionary<int, bool>();
                    foreach (Holiday holiday in holidays)
                    {
                        // Only holidays lasting more than one day and linked to this period are
                        // tested.
                        if (holiday.Duration > 1 && vacationList.Contains(holiday.ID))
                        {
                            if (holiday.IsActive(time, activeHolidayList, tenantID))
                                activeVacationFlag = true;
                        }
                    }
                }
                return activeVacationFlag;
            }
        }

        /// <summary>
        /// Represents one stored holiday: the rule that yields its start date, its length in days,
        /// and the holiday lists and tenants it belongs to.
        /// </summary>
        private class Holiday
        {
            public int ID { get; private set; }
            private DateTime holidayDate;
            private GalleLin.Common.HolidayType holidayType;
            private GalleLin.Common.Month Month;
            private System.DayOfWeek Week;
            private GalleLin.Common.HolidayOccurrence Occurrence;
            public int Duration { get; private set; }

            private List<int> holidayList = new List<int>();
            private List<int> tenantList = new List<int>();

            public Holiday(GalleLin.DataProvider.Models.MillenniumNet.Holiday dataRow)
            {
                ID = dataRow.ID;
                // A missing date becomes default(DateTime).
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
            /// Returns true when the holiday covers the date of dateTime for the tenant. It also
            /// adds the holiday's lists to activeHolidayList.
            /// </summary>
            public bool IsActive(DateTime dateTime, Dictionary<int, bool> activeHolidayList, int tenantID)
            {
                bool Flag = false;
                // A caller's tenant matches holidays listed for that tenant. A non-zero tenant
                // also matches holidays listed for tenant 0.
                if (tenantList.Contains(tenantID) || (tenantID != 0 && tenantList.Contains(0)))
                {
                    bool dateFound = false;
                    switch (holidayType)
                    {
                        case GalleLin.Common.HolidayType.Relative:
                            // The out argument overwrites the holidayDate field with this year's
                            // computed date.
                            dateFound = Helpers.GetRelativeHoliday(out holidayDate, dateTime.Year, Month, Week, Occurrence);
                            break;
                        case GalleLin.Common.HolidayType.Annual:
                            // Month and day are read from holidayDate, which this call then
                            // overwrites with the computed date. If today comes before this year's
                            // occurrence, last year's occurrence is used instead. That way a
                            // holiday lasting several days that began late in the previous year
                            // still counts early in the new one.
                            dateFound = Helpers.GetAnnualHoliday(out holidayDate, dateTime.Year, holidayDate.Month, holidayDate.Day);
                            if (dateFound && dateTime.Date < holidayDate && Helpers.GetAnnualHoliday(out DateTime previousDate, dateTime.Year - 1, holidayDate.Month, holidayDate.Day))
                                holidayDate = previousDate;
                            break;
                        case GalleLin.Common.HolidayType.Installation:
                            // An installation holiday uses the stored date as it is.
                            dateFound = true;
                            break;
                    }
                    if (dateFound)
                    {
                        // The holiday is active from its start date through Duration minus 1 days
                        // after it. Duration 3 covers the start day and the two days after.
                        TimeSpan span = dateTime.Date - holidayDate;
                        if (span.Days >= 0 && span.Days < Duration)
                        {
                            foreach (int list in holidayList)
                            {
                                if (activeHolidayList.ContainsKey(list) == false)
                                    activeHolidayList.Add(list, true);
                            }
                            Flag = true;
                        }
                    }
                }
                return Flag;
            }

            public bool IsValid()
            {
                return true;
            }
        }

        private readonly Microsoft.Extensions.Logging.ILogger<TimePeriodManager> _logger = CommunicatorSettings.Default.GetLogger<TimePeriodManager>();
        private MercuryMillenniumNet sqlAccess;
        /// <summary>
        /// Keyed by period ID and filled by Init. IsActive may add empty entries for IDs it does
        /// not recognise.
        /// </summary>
        private Dictionary<int, TimePeriod> timePeriods = new Dictionary<int, TimePeriod>();
        /// <summary>
        /// Holds the lists that IsHoliday found active today. Only the keys are read, and every
        /// SimpleTimePeriod.IsActive call receives this same instance.
        /// </summary>
        private Dictionary<int, bool> activeHolidayList = new Dictionary<int, bool>();
        private List<Holiday> holidays = new List<Holiday>();
        /// <summary>
        /// Together with the next three fields, this keys and stores the IsHoliday result.
        /// </summary>
        private DateTime checkHolidayDateTime = new DateTime();
        private bool activeHolidayFlag = false;
        private int checkHolidayTenantID;
        private GalleLin.Common.HardwareType checkHolidayHardwareType;
        /// <summary>
        /// Only writer mode is used, by both Init and IsActive, so all calls are serialized. The
        /// argument -1 waits with no timeout.
        /// </summary>
        private System.Threading.ReaderWriterLock initLock = new System.Threading.ReaderWriterLock();

        public TimePeriodManager(MercuryMillenniumNet sqlAccess)
        {
            this.sqlAccess = sqlAccess;
        }

        /// <summary>
        /// Rebuilds every cache from the database. Ordinary IDs are unknown to IsActive until this
        /// has run. Exceptions are logged and swallowed, and the finally block always releases the
        /// lock.
        /// </summary>
        public void Init()
        {
            try
            {
                initLock.AcquireWriterLock(-1);
                holidays.Clear();
                activeHolidayList.Clear();
                timePeriods.Clear();
                InitHolidays();
                InitTimePeriods();
                // Resetting the cache date makes the next IsHoliday rebuild activeHolidayList from
                // the newly loaded holidays.
                checkHolidayDateTime = new DateTime();
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, string.Format("Unexpected exception into TimePeriodManager.Init"));
            }
            finally
            {
                initLock.ReleaseWriterLock();
            }
        }

        public bool IsActive(int TimePeriodID, GalleLin.Common.HardwareType hardwareType, DateTime time, int tenantID)
        {
            // IDs 0 and -1 are answered at once, without the lock or any lookup.
            if (TimePeriodID == 0)
                return false;
            if (TimePeriodID == -1)
                return true;
            try
            {
                initLock.AcquireWriterLock(-1);
                if (timePeriods.TryGetValue(TimePeriodID, out TimePeriod timePeriod))
                {
                    // On a door controller, an active vacation linked to the period turns it off
                    // outright, before holidays are considered.
                    if (hardwareType == GalleLin.Common.HardwareType.MercuryDoorController && timePeriod.IsVacation(time, holidays, tenantID))
                        return false;
                    // IsHoliday runs while the arguments are evaluated. It refills the same
                    // activeHolidayList instance that is passed alongside it, so the items see
                    // today's lists.
                    return timePeriod.IsActive(hardwareType, time, IsHoliday(time, hardwareType, tenantID), activeHolidayList);
                }
                else
                {
                    // The empty entry stored here makes later calls for the same ID return false
                    // without logging, until Init runs again.
                    _logger.LogError("Unknown time period ID={0}", TimePeriodID);
                    timePeriod = new TimePeriod(TimePeriodID);
                    timePeriods.Add(TimePeriodID, timePeriod);
                }
            }
            catch (Exception exception)
            {
                // Any failure is logged and the method returns false.
                _logger.LogError(exception, "Unexpected exception into TimePeriodManager.IsActive({0})", TimePeriodID);
            }
            finally
            {
                initLock.ReleaseWriterLock();
            }
            return false;
        }
        /// <summary>
        /// Uses the current local time and only the first tenant. A null or empty tenant list gives
        /// false.
        /// </summary>
        public bool IsActive(int TimePeriodID, GalleLin.Common.HardwareType hardwareType, List<int> tenants)
        {
            if (tenants == null || tenants.Count == 0)
                return false;
            return IsActive(TimePeriodID, hardwareType, DateTime.Now, tenants[0]);  // only first tenant is always check
        }

        /// <summary>
        /// Loads every holiday row. IsValid as shown accepts every row.
        /// </summary>
        private void InitHolidays()
        {
            IList<GalleLin.DataProvider.Models.MillenniumNet.Holiday> holidaySet = sqlAccess.Holidays_GetList(null, null);
            checkHolidayDateTime = new DateTime();
            foreach (GalleLin.DataProvider.Models.MillenniumNet.Holiday holidayRow in holidaySet)
            {
                Holiday holiday = new Holiday(holidayRow);
                if (holiday.IsValid())
                    holidays.Add(holiday);
            }
        }

        /// <summary>
        /// Reads five full sets up front. It then makes one tenant query for each period, the first
        /// time that period is seen.
        /// </summary>
        private void InitTimePeriods()
        {
            IList<GalleLin.DataProvider.Models.MillenniumNet.TimePeriod> timePeriodSet = sqlAccess.TimePeriods_GetList(null, null);
            IList<TimePeriodItem> timePeriodRows = sqlAccess.TimePeriodItems_GetList(null);
            IList<TimePeriodItemDay> timePeriodDaySet = sqlAccess.TimePeriodItemDays_GetList(null);
            IList<TimePeriodItemHoliday> timePeriodHolidayListSet = sqlAccess.TimePeriodItemHolidayLists_GetList(null);
            IList<DCDTimePeriodVacation> vacationSet = sqlAccess.DCDTimePeriodVacations_GetList(null);

            foreach (TimePeriodItem timePeriodRow in timePeriodRows)
            {
                int timePeriodID = timePeriodRow.TimePeriodID;
                // An item is kept only if its period row exists and is enabled. A period with no
                // items never gets an entry, so IsActive treats it as unknown.
                if (timePeriodSet.Any(item => item.ID == timePeriodID && item.IsEnabled))
                {
                    // The first item of a period creates the entry along with its vacations and
                    // tenants. Later items only add their SimpleTimePeriod.
                    if (timePeriods.TryGetValue(timePeriodID, out TimePeriod timePeriod) == false)
                    {
                        timePeriod = new TimePeriod(timePeriodID);
                        timePeriods.Add(timePeriodID, timePeriod);
                        foreach (DCDTimePeriodVacation dcdTimePeriodVacation in vacationSet.Where(v => v.TimePeriodID == timePeriodID))
                            timePeriod.AddVacation(dcdTimePeriodVacation.HolidayID);
                        IList<TimePeriodTenant> tenantSet = sqlAccess.TimePeriodTenants_GetList(timePeriodID);
                        timePeriod.tenantList.AddRange(tenantSet.Select(item => item.TenantID));
                    }
                    timePeriod.AddSimpleTimePeriod(new SimpleTimePeriod(timePeriodRow, timePeriodDaySet, timePeriodHolidayListSet, activeHolidayList));
                }
            }
        }

        /// <summary>
        /// Returns whether any applicable holiday covers today. As a side effect it refreshes
        /// activeHolidayList.
        /// </summary>
        private bool IsHoliday(DateTime time, GalleLin.Common.HardwareType hardwareType, int tenantID)
        {
            // The holiday result is cached per date, tenant and hardware
            // type. The first call after Init always recomputes it because the field is reset to
            // DateTime.MinValue.
            if (checkHolidayDateTime != time.Date || checkHolidayTenantID != tenantID || checkHolidayHardwareType != hardwareType) // if DateTime is changed
            {
                checkHolidayDateTime = time.Date;
                checkHolidayTenantID = tenantID;
                checkHolidayHardwareType = hardwareType;
                activeHolidayFlag = false;
                // Clearing and refilling the dictionary, rather than replacing it, keeps the
                // instance that IsActive passes to the items the same.
                activeHolidayList.Clear();
                foreach (Holiday holiday in holidays)
                {
                    // Door controllers count only one-day holidays here, because longer ones are
                    // handled as vacations in TimePeriod.IsVacation. Other hardware counts every
                    // holiday.
                    if (hardwareType != GalleLin.Common.HardwareType.MercuryDoorController || holiday.Duration == 1)
                    {
                        // The loop does not stop at the first match, so every active holiday's
                        // lists are recorded.
                        if (holiday.IsActive(time, activeHolidayList, tenantID))
                            activeHolidayFlag = true;
                    }
                }
            }
            return activeHolidayFlag;
        }
    }
}
