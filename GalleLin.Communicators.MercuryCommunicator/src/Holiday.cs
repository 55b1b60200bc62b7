/*
 * Loads one holiday row by ID and turns it into a HolidayCfg command for a Mercury controller, or
 * into a command that clears all holidays. The constructor stores the connection and ID, then
 * _Load copies the row into the properties. Download reads those properties to pick the start date
 * from the holiday type, moves a date that has already passed into next year, and sends the
 * command through Driver.Command under the given parent tag. Download returns null when the
 * controller's tenant is not among the holiday's tenants, and returns the parent tag itself when
 * nothing is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.DataProvider;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed class Holiday : ISystem
    {
        /// <summary>
        /// Used only in Download, to log a holiday type that no switch case handles.
        /// </summary>
        private readonly ILogger<Holiday> _logger = CommunicatorSettings.Default.GetLogger<Holiday>();
        
        private readonly int _ID;
        private readonly MercuryMillenniumNet _sqlConn;

        public DateTime Date { get; private set; }
        public HolidayType Type { get; private set; }
        public int Day { get; private set; }
        public int Week { get; private set; }
        public int Month { get; private set; }
        /// <summary>
        /// Values 1 to 4 select the holiday lists set in the command's type mask, and Download
        /// ignores any other value.
        /// </summary>
        public List<Int32> HolidayList { get; private set; }
        /// <summary>
        /// Length in days. Download sends it as extend = HolidayLength - 1, so a one-day holiday
        /// sends 0 and a three-day holiday sends 2.
        /// </summary>
        public int HolidayLength { get; private set; }
        public List<Int32> Tenants { get; private set; }
        public int ID { get => _ID; }



        // Inheritance from ISystem

        public Holiday(MercuryMillenniumNet sqlConn, int holidayID)
        {
            // Both fields must be set before _Load, because it queries by _ID through _sqlConn. An
            // unknown ID makes the constructor throw.
            _sqlConn = sqlConn;
            _ID = holidayID;
            _Load();
        }



        // ICommunicator

        public Tag Download(Controller controller, short number, Tag parentTag)
        {
            // The number parameter appears only in the failure message. The command itself always
            // uses holiday number -1.
            if (controller == null || parentTag == null) { throw new ArgumentNullException("Holyday.Download(): controller or parentTag is null"); }

            //
            // Tenant
            //

            if (!Tenants.Contains(controller.TenantID)) { return null; }

            //
            // HOL_CFG command for holiday
            //

            SCP_CMND cmd = new();
            cmd.command = CommandType.HolidayCfg;
            cmd.cu.scp_holiday.nScpID = controller.Scp;
            cmd.cu.scp_holiday.number = -1;
            cmd.cu.scp_holiday.extend = (short)(HolidayLength - 1);

            // Example: HolidayList {1, 3} gives List1 | List3.
            MercHolidayMask mask = MercHolidayMask.None;
            if (HolidayList.Contains(1)) { mask |= MercHolidayMask.List1; }
            if (HolidayList.Contains(2)) { mask |= MercHolidayMask.List2; }
            if (HolidayList.Contains(3)) { mask |= MercHolidayMask.List3; }
            if (HolidayList.Contains(4)) { mask |= MercHolidayMask.List4; }
            cmd.cu.scp_holiday.type_mask = mask;

            // These stay zero until a switch case sets them from the holiday type.
            short day = 0;
            short month = 0;
            short year = 0;
            switch (Type)
            {
                case HolidayType.OneTime:
                    day = (short)Date.Day;
                    month = (short)Date.Month;
                    year = (short)Date.Year;
                    break;

                // Week holds a System.DayOfWeek value and Day holds the occurrence, both set in
                // _Load. This year's date is worked out first.
                case HolidayType.WeekDayOfMonth:
                    DateTime weekDayOfMonth = _WeekDayOfMonth(DateTime.Now.Year, Month, (System.DayOfWeek)Week, Day);
                    if (Month != weekDayOfMonth.Month) { return parentTag; } // exclude next month
                    day = (short)weekDayOfMonth.Day;
                    month = (short)weekDayOfMonth.Month;
                    year = (short)weekDayOfMonth.Year;
                    break;

                // Annual keeps the stored month and day and starts from the current year. The
                // stored year is not used.
                case HolidayType.Annual:
                    year = (short)DateTime.Now.Year;
                    month = (short)Date.Month;
                    day = (short)Date.Day;
                    break;

                default:
                    _logger.LogError(string.Format("Holiday.Download(): Type {0} is unknown", Type));
                    break;
            }
            DateTime holidayDate = new DateTime(year, month, day);
            // holidayDate becomes the last day of the holiday, so a holiday that is still running
            // today is not treated as past. Example: an annual holiday on 1 January with length 3,
            // checked on 2 January, ends on 3 January and keeps the current year.
            holidayDate = holidayDate.AddDays(HolidayLength - 1);
            // The comparison is against today's date at midnight, so the time of day plays no
            // part.
            if (holidayDate < new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day))
            {
                // A one-time holiday that has passed sends nothing. Otherwise the year rolls
                // forward, and a week-day-of-month date is worked out again for next year.
                if (Type == HolidayType.OneTime) { return parentTag; }
                // Example: an annual 1 January holiday of length 1, checked on 5 March, ends
                // before today, so year becomes next year while day and month stay the same.
                year += 1; // holiday was passed. Move to next year
                if (Type == HolidayType.WeekDayOfMonth)
                {
                    DateTime nextDate = _WeekDayOfMonth(year, Month, (System.DayOfWeek)Week, Day);
                    if (nextDate.Month != Month) { return parentTag; } // exclude next month
                    day = (short)nextDate.Day;
                }
            }

            cmd.cu.scp_holiday.day = day;
            cmd.cu.scp_holiday.month = month;
            cmd.cu.scp_holiday.year = year;
            // Driver.Command sends the filled command under parentTag, and a null result is
            // treated as failure.
            Tag tag = Driver.Command(ref cmd, controller.Scp, parentTag);
            if (tag == null) { throw new InvalidOperationException(string.Format("Holiday.Download(): Download Holiday is failed. controller:{0}, holiday:{1}, number:{2}", controller.ID, this.ID, number)); }

            return tag;
        }

        /// <summary>
        /// Sends one HolidayCfg for holiday number -1 with year 0 to the controller's Scp, setting
        /// no day, month, length or mask. It needs no Holiday instance.
        /// </summary>
        static public Tag RemoveAll(Controller controller, Tag parentTag)
        {
            if (controller == null || parentTag == null) { throw new ArgumentNullException("Holyday.Download(): controller or parentTag is null"); }

            SCP_CMND cmd = new();
            cmd.command = CommandType.HolidayCfg;
            cmd.cu.scp_holiday.nScpID = controller.Scp;
            cmd.cu.scp_holiday.number = -1;
            cmd.cu.scp_holiday.year = 0;
            Tag tag = Driver.Command(ref cmd, controller.Scp, parentTag);
            if (tag == null) { throw new InvalidOperationException(string.Format("Holiday.Remove(): Remove All Holidays is failed. controller:{0}", controller.ID)); }

            return tag;
        }



        // Internal functions

        /// <summary>
        /// The week-th dayOfWeek of the month, counted from the first matching weekday on or after
        /// the 1st. Example: the 1st is a Thursday (4) and Monday (1) is wanted, so (1 - 4 + 7) % 7
        /// = 3 days later gives the 4th, and week 3 adds 14 days and gives the 18th. A week past the
        /// month end gives a date in the next month.
        /// </summary>
        private static DateTime _WeekDayOfMonth(int year, int month, System.DayOfWeek dayOfWeek, int week)
        {
            DateTime first = new DateTime(year, month, 1);
            return first.AddDays(((int)dayOfWeek - (int)first.DayOfWeek + 7) % 7 + (week - 1) * 7);
        }

        void _Load()
        {
            // Only the first row returned for the ID is used.
            var sqlModel = _sqlConn.Holidays_GetList(_ID).FirstOrDefault();
            if (sqlModel == null) { throw new InvalidOperationException(string.Format("Holiday._Load(): Cannot find holiday {0}", this.ID)); }
            Tenants = sqlModel.InTenant;
            // A row without a date gives DateTime.MinValue. Only the OneTime and Annual cases in
            // Download read Date.
            Date = sqlModel.HolidayDate ?? DateTime.MinValue;
            Day = (int)sqlModel.Occurrence;
            Week = (int)sqlModel.DayOfWeek;
            Month = (int)sqlModel.Month;
            Type = sqlModel.HolidayType;
            HolidayList = sqlModel.InHolidayList;
            HolidayLength = sqlModel.HolidayLength;
        }
    }
}
