/*
 * Groups the time windows of one time period and answers two questions: whether the period is
 * active at a given moment, and whether a vacation applies for a tenant. Windows are added with
 * AddSimpleTimePeriod and vacations with AddVacation before IsActive or IsVacation is called. The
 * vacation result is kept between calls.
 */
using GalleLin.Common;

namespace GalleLin.Communicators.LanlatoCommunicator
{
    internal class TimePeriod
    {
        private int ID;
        public List<int> tenantList = new List<int>();
        private List<SimpleTimePeriod> simpleTimePeriods = new List<SimpleTimePeriod>();

        private List<int> vacationList = new List<int>();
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

        /// <summary>
        /// Returns true as soon as any window is active, so a period with no windows is never
        /// active.
        /// </summary>
        public bool IsActive(HardwareType hardwareType, DateTime time, bool holidayFlag, Dictionary<int, bool> activeHolidayList)
        {
            foreach (SimpleTimePeriod sp in simpleTimePeriods)
            {
                if (sp.IsActive(hardwareType, time, holidayFlag, activeHolidayList)) return true;
            }
            return false;
        }

        public bool IsVacation(DateTime time, List<Holiday> holidays, int tenantID)
        {
            // The result is cached for one calendar day and tenant; any other day or tenant recomputes it. The first
            // call always recomputes because the default date is far away.
            if ((checkVacationDateTime - time).Days != 0 || checkVacationTenantID != tenantID) /// we set activeVacationFlag for only one day
            {
                // Stores midnight of the day, so any later time that same day differs by less than
                // one day. For example, a cached Monday 00:00 and a call at Monday 23:59 give Days
                // 0, and the flag is reused.
                checkVacationDateTime = new DateTime(time.Year, time.Month, time.Day);
                checkVacationTenantID = tenantID;
                activeVacationFlag = false;
                // A new empty dictionary is passed to each holiday check.
                Dictionary<int, Boolean> activeHolidayList = new Dictionary<int, bool>();
                foreach (Holiday h in holidays)
                {
                    // Only holidays lasting more than one day and added with AddVacation count;
                    // any one of them being active sets the flag.
                    if ((h.Duration > 1) && vacationList.Contains(h.ID))
                    {
                        if (h.IsActive(time, activeHolidayList, tenantID)) activeVacationFlag = true;
                    }
                }
            }
            return activeVacationFlag;
        }
    }
}
