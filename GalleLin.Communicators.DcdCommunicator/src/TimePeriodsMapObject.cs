/*
 * Keeps a 256-entry table that ties controller time-zone slots to time period IDs, and downloads
 * time periods to a DCD site as SENDTIMEZONE packets. Every download first reloads the site's rows
 * from the database and rebuilds the table, so slot lookups reflect the last download or Init. A
 * download then blanks slots whose rows carry no time period, groups the other rows by time
 * period, packs each group's intervals and day bits into one packet, adds holiday bits and sends
 * it. The slot and send time are then written back to the database, and incremental mode skips
 * groups not updated since their last download.
 */
using DataProviderInterfaces.DataProviderInterfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using static GalleLin.Common.EventStateValue.DCDSite;
using HardwareCommands = GalleLin.Common.HardwareCommands;
using IControllerRequestAll = DataProviderInterfaces.DataProviderInterfaces.IControllerRequestAll;
using IRevisionRequest = DataProviderInterfaces.DataProviderInterfaces.IRevisionRequest;
using ITimeRequest = DataProviderInterfaces.DataProviderInterfaces.ITimeRequest;
using TimePeriodVacation = GalleLin.DataProvider.Models.MillenniumNet.DCDTimePeriodVacation;
using TimePeriodsMap = GalleLin.DataProvider.Models.MillenniumNet.DCDTimePeriodsMap;
using WS = GalleLin.Communicators.DcdCommunicator.Driver;

namespace GalleLin.Communicators.DcdCommunicator;

internal class TimePeriodsMapObject : DCDObject
{
    /// <summary>
    /// Selects how far download goes after rebuilding timeMap: Init stops there, Full sends every
    /// mapped period, Incremental skips groups whose first row was updated before its last
    /// download.
    /// </summary>
    private enum Mode
    {
        Full,
        Incremental,

        Init // only to init timeMap
    }

    /// <summary>
    /// Time of the last incremental command handled; a later incremental command carrying the same
    /// Time is ignored.
    /// </summary>
    private DateTime lastDownloadTime;

    private ILogger logger;

    /// <summary>
    /// Index is the controller time-zone slot and the value is the time period ID. 0 marks a free
    /// slot, slot 0 holds -1 (24/7) and slot 0xff holds 0 (Never), and 256 entries cover every byte
    /// slot number.
    /// </summary>
    private int[] timeMap = new int[256];

    public TimePeriodsMapObject(ControllerObject controllerObject)
        : base(controllerObject)
    {
        logger = DCDSettings.Default.ServiceProvider.GetRequiredService<ILogger<TimePeriodsMapObject>>();
    }

    /// <summary>
    /// Stamps the event and sets its download status, then starts the matching download. Smart and
    /// smart full commands take the incremental path, and only cmdFullDownload sends everything;
    /// other command IDs return an already completed task.
    /// </summary>
    public override Task ProcessCommand(CommandMessageEx cmndMsg)
    {
        cmndMsg.eventMessage.Time = DateTime.Now;
        switch (cmndMsg.CommandID)
        {
            case HardwareCommands.cmdIncerementalDownload:
                cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.CompleteIncrementalDownloadTimePeriods);
                return IncrementalDownload(cmndMsg);
            case HardwareCommands.cmdFullDownload:
                cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.FullDownloadTimePeriods);
                return FullDownload(cmndMsg);
            case HardwareCommands.cmdSmartDownload:
                cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.SmartDownloadTimePeriods);
                return IncrementalDownload(cmndMsg);
            case HardwareCommands.cmdSmartFullDownload:
                cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.SmartFullDownloadTimePeriods);
                return IncrementalDownload(cmndMsg);
        }

        return Task.FromResult(0);
    }

    /// <summary>
    /// Builds timeMap synchronously without sending anything; passing null for the command works
    /// only because Init mode returns before cmndMsg is read.
    /// </summary>
    public void Init()
    {
        download(null, Mode.Init).Wait();
    }

    /// <summary>
    /// Full downloads leave lastDownloadTime unchanged, so a following incremental command still
    /// runs.
    /// </summary>
    public async Task FullDownload(CommandMessageEx cmndMsg)
    {
        this.cmndMsg = cmndMsg;
        await download(cmndMsg, Mode.Full);
    }

    public async Task IncrementalDownload(CommandMessageEx cmndMsg)
    {
        if (cmndMsg.Time == lastDownloadTime)
        {
            return;
        }

        lastDownloadTime = cmndMsg.Time;
        await download(cmndMsg, Mode.Incremental);
    }

    public async Task ClearAllTimeZones(CommandMessageEx cmndMsg)
    {
        WS.SITEDCLEARTIMEZONES req = new WS.SITEDCLEARTIMEZONES();
        req.wSiteNumber = controllerObject.Config.Address;
        await cmndMsg.SendPacket(req, cmndMsg.Priority);
    }

    public async Task ClearDeviceTimeZones(CommandMessageEx cmndMsg)
    {
        WS.DEVICECLEARTIMEZONES req = new WS.DEVICECLEARTIMEZONES();
        req.wSiteNumber = controllerObject.Config.Address;
        // deviceMap turns the command's object ID and type into the device number, cast to a byte
        // for the packet.
        req.bDeviceNumber = (byte)deviceMap.iAccess2Millennium(cmndMsg.ObjectID, cmndMsg.ObjectType);
        await cmndMsg.SendPacket(req, cmndMsg.Priority);
    }

    /// <summary>
    /// Finds the slot holding this ID in timeMap; 0 and -1 are fixed to 0xff and 0, matching the
    /// entries initTimeMap places there. For example, if timeMap[5] is 42, ID 42 gives 5, while an
    /// ID not in the table is logged and treated as Never (0xff).
    /// </summary>
    public byte TimePeroidID2HardwareID(int iAccessTimeID)
    {
        if (iAccessTimeID == 0)
        {
            return 0xff; // Never
        }

        if (iAccessTimeID == -1)
        {
            return 0; //Access 24/7
        }

        var index = Array.FindIndex(timeMap, tpID => tpID == iAccessTimeID);
        if (index < 0)
        {
            logger.LogError("Unknown time period {0}", iAccessTimeID);
            return 0xff;
        }

        return (byte)index;
    }

    /// <summary>
    /// Any byte is a valid index into the 256-entry table; a free slot returns 0.
    /// </summary>
    public int HardwareID2TimePeriodID(byte HardwareID)
    {
        return timeMap[HardwareID];
    }

    private async Task download(CommandMessageEx cmndMsg, Mode mode)
    {
        this.cmndMsg = cmndMsg;

        // The map is rebuilt on each call, so slot numbers can shift between downloads when rows
        // change.
        IList<TimePeriodsMap> timeSet = await sqlAccess.DCDTimePeriodsMap_GetListAsync(controllerObject.ID);
        initTimeMap(timeSet);
        if (mode == Mode.Init)
        {
            return;
        }

        await clrUnusedTimeZones(timeSet);

        // All rows of one time period share one slot and one packet; each row adds an interval
        // with its days.
        IEnumerable<IGrouping<int, TimePeriodsMap>> groups = timeSet
           .GroupBy(item => item.TimePeriodID);

        foreach (IGrouping<int, TimePeriodsMap> group in groups)
        {
            WS.SENDTIMEZONE cmd = new WS.SENDTIMEZONE();
            cmd.wSiteNumber = controllerObject.Config.Address;

            TimePeriodsMap timeRow = group.First();
            int TimePeriodID = timeRow.TimePeriodID;

            // Rows with TimePeriodID -1 mark released slots, which clrUnusedTimeZones already
            // sent.
            if (TimePeriodID == -1)
            {
                continue;
            }

            // A period with no slot, such as one whose stored hardware ID is 200 or more, is not
            // sent.
            int timeIndex = Array.FindIndex(timeMap, tpID => tpID == TimePeriodID);
            if (timeIndex == -1)
            {
                continue;
            }

            cmd.bTimezoneNumber = (Byte)timeIndex;

            // Only the first row's dates are checked, so in incremental mode the whole group is
            // sent or skipped together.
            if (mode != Mode.Full
             && timeRow.DateUpdate < timeRow.DateDownload)
            {
                continue;
            }

            // A disabled period is still sent, with no intervals filled, which also keeps
            // setTimeZone from adding holidays.
            if (timeRow.IsEnabled)
            {
                foreach (TimePeriodsMap time_item in group)
                {
                    if (!fillTimePeriod(time_item, cmd))
                    {
                        string timeZoneName = time_item.Name;
                        cmndMsg.AdditionalInfo.Append(LogLevel.Warning, "Timeperiod {0} consists of more {1} unique intervals", timeZoneName, 4);
                    }
                }
            }

            await setTimeZone(cmd, TimePeriodID);
        }

        // Warnings gathered while filling intervals are copied onto the event message after every
        // group is handled.
        cmndMsg.eventMessage.AdditionalInfo = cmndMsg.AdditionalInfo.ToString();
    }

    /// <summary>
    /// Rows with a stored hardware ID come first (false sorts before true), so they claim their
    /// slots before rows without one take free slots. Example: period 7 stored at slot 3 and period
    /// 9 with hardware ID -1 give timeMap[3] = 7, then period 9, found nowhere, takes the first
    /// zero entry, slot 1.
    /// </summary>
    private void initTimeMap(IList<TimePeriodsMap> timeSet)
    {
        Array.Clear(timeMap, 0, timeMap.Length);
        timeMap[0xff] = 0; // Access ID = 0  - Never
        timeMap[0x0] = -1; // Access ID = -1 - Unlimited

        foreach (var timeRow in timeSet.OrderBy(row => row.HardwareID == -1))
        {
            int HardwareID = timeRow.HardwareID;
            int TimePeriodID = timeRow.TimePeriodID;

            if (TimePeriodID == -1)
            {
                continue;
            }

            // A row without its own hardware ID reuses the slot already set by another row of the
            // same period.
            if (HardwareID == -1)
            {
                HardwareID = Array.FindIndex(timeMap, item => item == TimePeriodID);
            }

            if (HardwareID == -1)
            {
                // Slot 0xff always holds 0, so this search never returns -1; a result of 200 or
                // more means slots 1 to 199 are all taken.
                HardwareID = Array.FindIndex(timeMap, item => item == 0);
                if (HardwareID >= 200)
                {
                    throw new Exception(string.Format("Time periods count > {0}", 200));
                }
            }

            if (HardwareID < 200)
            {
                timeMap[HardwareID] = TimePeriodID;
            }
            else
            {
                logger.LogWarning("Wrond info in DcdTimeperiodsMap: SiteID={0}, TimePeriodID={1}, HardwareID={2} ",
                    controllerObject.ID, TimePeriodID, HardwareID);
            }
        }
    }

    /// <summary>
    /// Sends a packet with no intervals for each slot whose row has a hardware ID but TimePeriodID
    /// -1. The packet is reused, and a row whose ID equals the slot just sent is skipped, so
    /// consecutive repeats go out once.
    /// </summary>
    private async Task clrUnusedTimeZones(IList<TimePeriodsMap> timeSet)
    {
        WS.SENDTIMEZONE cmd = new WS.SENDTIMEZONE();
        cmd.wSiteNumber = controllerObject.Config.Address;

        foreach (TimePeriodsMap timeRow in timeSet)
        {
            int id = timeRow.HardwareID;
            int TimePeriodID = timeRow.TimePeriodID;
            if (id == -1 || TimePeriodID != -1 || cmd.bTimezoneNumber == id)
            {
                continue;
            }

            cmd.bTimezoneNumber = (Byte)id;
            await setTimeZone(cmd, TimePeriodID);
        }
    }

    /// <summary>
    /// Fills the holiday mask, sends the packet, then stores the slot and current time for this
    /// period in the database, which the next incremental download compares against.
    /// </summary>
    private async Task setTimeZone(WS.SENDTIMEZONE cmd, int TimePeriodID)
    {
        cmd.bVacations = 0;
        // Intervals fill from the first slot, so no day bits in slot 0 means the packet has no
        // intervals and gets no holidays.
        if (cmd.aaiIntervals[0].bDays != 0)
        {
            Func<TimePeriodVacation, bool> isForTimePeriod = (TimePeriodVacation vacation) => vacation.TimePeriodID == TimePeriodID;
            var vacations = DcdCommunicator.Instance.TimePeriodManager.VacationSet.Where(isForTimePeriod);
            foreach (TimePeriodVacation vacation in vacations)
            {
                int VacationID = vacation.HolidayID;
                int HardwareID = controllerObject.HolidayMap.VacationID2HardwareID(VacationID);
                if (HardwareID < 0)
                {
                    // An unknown holiday throws, which stops download before later periods are
                    // sent.
                    throw new Exception(string.Format("Unknown vacation ID {0}", VacationID));
                }

                // Subtraction binds tighter than the shift, so holiday hardware ID 20 sets bit 0
                // and 23 sets bit 3.
                cmd.bVacations |= (Byte)(1 << HardwareID - 20);
            }
        }

        await SendPacket(cmd);
        await sqlAccess.DCDTimePeriodsMap_UpdateAsync(controllerObject.ID, TimePeriodID, cmd.bTimezoneNumber, DateTime.Now);
    }

    // Returns false when no interval slot is left
    private bool fillTimePeriod(TimePeriodsMap timeRow, WS.SENDTIMEZONE cmd)
    {
        // Only hours and minutes are used; an all-day row becomes 00:00 to 23:59.
        DateTime startTime = new DateTime(2000, 1, 1, 0, 0, 0);
        DateTime endTime = new DateTime(2000, 1, 1, 23, 59, 59);
        if (!timeRow.AllDay)
        {
            startTime = timeRow.TimeFrom;
            endTime = timeRow.TimeTo;
        }

        // Picks the slot with identical start and end times, or else the first slot with no day
        // bits. Example: 08:00-17:00 Monday and 08:00-17:00 Tuesday share one slot with both day
        // bits set.
        int index = 0;
        for (; index < cmd.aaiIntervals.Length; index++)
        {
            if (cmd.aaiIntervals[index].bStartHour == startTime.Hour 
             && cmd.aaiIntervals[index].bStartMinute == startTime.Minute 
             && cmd.aaiIntervals[index].bEndHour == endTime.Hour 
             && cmd.aaiIntervals[index].bEndMinute == endTime.Minute
             || (Byte)cmd.aaiIntervals[index].bDays == 0) 
            {
                break;
            }
        }

        if (index == cmd.aaiIntervals.Length)
        {
            return false;
        }

        cmd.aaiIntervals[index].bStartHour = (Byte)startTime.Hour;
        cmd.aaiIntervals[index].bStartMinute = (Byte)startTime.Minute;
        cmd.aaiIntervals[index].bEndHour = (Byte)endTime.Hour;
        cmd.aaiIntervals[index].bEndMinute = (Byte)endTime.Minute;
        // Day bits are ORed, so a shared slot keeps days set by earlier rows; an unknown day type
        // is logged and adds no day bit.
        switch (timeRow.DayType)
        {
            case GalleLin.Common.DayOfWeek.WholeDay:
                cmd.aaiIntervals[index].bDays |= WS.SENDTIMEZONE.DayOfWeek.AllDays;
                break;
            case GalleLin.Common.DayOfWeek.Workdays:
                cmd.aaiIntervals[index].bDays |= WS.SENDTIMEZONE.DayOfWeek.MondayFriday;
                break;
            case GalleLin.Common.DayOfWeek.Sunday:
                cmd.aaiIntervals[index].bDays |= WS.SENDTIMEZONE.DayOfWeek.Sunday;
                break;
            case GalleLin.Common.DayOfWeek.Monday:
                cmd.aaiIntervals[index].bDays |= WS.SENDTIMEZONE.DayOfWeek.Monday;
                break;
            case GalleLin.Common.DayOfWeek.Tuesday:
                cmd.aaiIntervals[index].bDays |= WS.SENDTIMEZONE.DayOfWeek.Tuesday;
                break;
            case GalleLin.Common.DayOfWeek.Wednesday:
                cmd.aaiIntervals[index].bDays |= WS.SENDTIMEZONE.DayOfWeek.Wednesday;
                break;
            case GalleLin.Common.DayOfWeek.Thursday:
                cmd.aaiIntervals[index].bDays |= WS.SENDTIMEZONE.DayOfWeek.Thursday;
                break;
            case GalleLin.Common.DayOfWeek.Friday:
                cmd.aaiIntervals[index].bDays |= WS.SENDTIMEZONE.DayOfWeek.Friday;
                break;
            case GalleLin.Common.DayOfWeek.Saturday:
                cmd.aaiIntervals[index].bDays |= WS.SENDTIMEZONE.DayOfWeek.Saturday;
                break;
            default:
                logger.LogError("Invalid Day Type {0}", timeRow.DayType);
                break;
        }

        if (timeRow.AllHolidays)
        {
            cmd.aaiIntervals[index].bDays |= WS.SENDTIMEZONE.DayOfWeek.Holiday;
        }

        return true;
    }
}
