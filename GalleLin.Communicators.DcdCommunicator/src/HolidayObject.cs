/*
 * Keeps a controller's holiday and vacation table in step with the database rows for its site.
 * holidayMap mirrors the hardware table: slots 0 to 19 hold holiday IDs, slots 20 to 27 hold
 * vacation IDs, and 0 marks a free slot. Commands enter through ProcessCommand and run through
 * download. It reloads the rows, rebuilds the map, fits each row into a slot and sends it to the
 * controller with SendHoliday. Each send also records the download in the database. The refresh
 * timer is switched off during a download and re-armed at its end, then calls Refresh.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Communicators.DcdCommunicator.Driver;
using GalleLin.DataProvider.Models.MillenniumNet;
using DayOfWeek = System.DayOfWeek;

namespace GalleLin.Communicators.DcdCommunicator
{
    class HolidayObject : DCDObject
    {
        /// <summary>
        /// Selects which rows download sends: Full sends every mapped row and clears free slots,
        /// Incremental and Refresh skip rows already downloaded this year, and Init only rebuilds
        /// holidayMap.
        /// </summary>
        enum Mode
        {
            Full,
            Incremental,
            Refresh,
            Init,
        }
        ILogger logger;
        protected DateTime lastDownloadTime;
        /// <summary>
        /// The index is the hardware slot and the value is the HolidayID stored there; 0 means the
        /// slot is free.
        /// </summary>
        protected int[] holidayMap = new int[20+8];         // 20 Holidays + 8 Vacations
        protected RefreshTimer refreshTimer = new RefreshTimer();

        public HolidayObject(ControllerObject controllerObject) : base(controllerObject)
        {
            logger = DCDSettings.Default.ServiceProvider.GetRequiredService<ILogger<HolidayObject>>();
            // The timer calls GetNextRefresh to schedule itself and Refresh when it fires, so
            // every year rollover triggers a new download.
            refreshTimer.RefreshAction = Refresh;
            refreshTimer.GetNextRefresh = GetNextRefresh;
        }
        public override Task ProcessCommand(CommandMessageEx cmndMsg)
        {
            // Stamps the event with the local time and records which download kind ran; the
            // holiday incremental and both vacation commands are served by IncrementalDownload,
            // and only HolidayFullDownload runs a Full download.
            cmndMsg.eventMessage.Time = DateTime.Now;
            switch (cmndMsg.CommandID)
            {
                case HardwareCommands.HolidaysIncDownload:
                    cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.HolidayIncremental);
                    return IncrementalDownload(cmndMsg);
                case HardwareCommands.HolidayFullDownload:
                    cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.HolidayInitial);
                    return FullDownload(cmndMsg);
                case HardwareCommands.VacationsIncDownload:
                    cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.VacationIncremental);
                    return IncrementalDownload(cmndMsg);
                case HardwareCommands.VacationsFullDownload:
                    cmndMsg.eventMessage.StateValueID = new Common.EventStateValue.DCDSite.DownloadStatus(Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.VacationInitial);
                    return IncrementalDownload(cmndMsg);

                default:
                    // Commands this object does not handle complete at once with no effect.
                    return Task.FromResult(0);
            }
        }
        /// <summary>
        /// Posts a vacation download command for this site, stamped with the time the timer fired;
        /// the returned task is not awaited, so the timer callback does not wait for the download.
        /// </summary>
        private void Refresh(DateTime refreshTime)
        {
            logger.LogInformation("Refresh Holidays on Controller ID {0}", controllerObject.ID);
            CommandMessageID commnd = new CommandMessageID
            {
                Time = refreshTime,
                HardwareType = HardwareType.DCDSite,
                CompanyID = DcdCommunicator.Instance.CustomerID,
                CommandID = HardwareCommands.VacationsFullDownload,
                ObjectID = 0,
                ObjectType = ObjectType.DCDSite,
            };
            controllerObject.SendCommandMessage(commnd).ConfigureAwait(false);
        }

        public void Init()
        {
            // Blocks until the rows are loaded and holidayMap is rebuilt; Init mode returns before
            // any packet is sent and before the refresh timer is switched back on.
            download(null, Mode.Init).Wait();
        }
        public Task FullDownload(CommandMessageEx cmndMsg)
        {
            return download(cmndMsg, Mode.Full);
        }
        public async Task IncrementalDownload(CommandMessageEx cmndMsg)
        {
            // A command carrying the same Time as the previous one is skipped, so a holiday and a
            // vacation request issued together download only once; after the holidays, the
            // controller's time periods are downloaded incrementally too.
            if (cmndMsg.Time != lastDownloadTime)
            {
                lastDownloadTime = cmndMsg.Time;
                await download(cmndMsg, Mode.Incremental);
                await controllerObject.TimePeriodsMap.IncrementalDownload(cmndMsg);
            }
        }
        public Task ClearHolidaysVacations(CommandMessageEx cmndMsg)
        {
            CLEARHOLIDAYSVACATIONS cmd = new CLEARHOLIDAYSVACATIONS()
            {
                wSiteNumber = controllerObject.Config.Address,
            };
            return cmndMsg.SendPacket(cmd, cmndMsg.Priority);
        }
        public int VacationID2HardwareID(int VacationID)
        {
            // Searches only the eight vacation slots and returns the absolute slot index (20 to
            // 27), or -1 when the vacation is not mapped.
            return Array.FindIndex(holidayMap, 20, 8, item => item == VacationID);
        }
        async Task download(CommandMessageEx cmndMsg, Mode mode)
        {
            // Kept on the object so SendHoliday can append warnings to the current command; Init
            // passes null but returns before any send.
            this.cmndMsg = cmndMsg;
            DateTime downloadDate = DateTime.Now;
            // The controller's local year, not the server's, decides which occurrence of each
            // holiday is computed.
            DateTime currentDate = controllerObject.LocalTimeToControllerTime(downloadDate);
            refreshTimer.Off();
            IList<DCDHolidaysMap> holidaySet = await sqlAccess.DCDHolidaysMap_GetListAsync(controllerObject.ID);
            initHolidayMap(holidaySet);
            if (mode == Mode.Init)
            {
                return;
            }
            foreach (DCDHolidaysMap holidayRow in holidaySet)
            {
                int HardwareID = holidayRow.HardwareID;
                int HolidayID = holidayRow.HolidayID;
                string Name = holidayRow.Name;
                DateTime holidayDate = holidayRow.HolidayDate;
                int holidayLength = holidayRow.HolidayLength;
                // Any holiday longer than one day is treated as a vacation and needs one of the
                // eight two-entry vacation slots.
                bool isVacation = holidayLength > 1;
                if (HolidayID != -1)
                {
                    switch (holidayRow.HolidayType)
                    {
                        case HolidayType.Regular:
                            if (holidayDate.Year != currentDate.Year)
                            {
                                // A fixed-date holiday from another year gets the SQL minimum
                                // date, so SendHoliday sees it as inactive and sends the slot with
                                // no date.
                                holidayDate = SqlDateTime.MinValue.Value;
                            }
                            break;
                        case HolidayType.Relative:
                            Month Month = holidayRow.Month;
                            DayOfWeek DayOfWeek = holidayRow.DayOfWeek;
                            HolidayOccurrence Occurrence = holidayRow.Occurrence;
                            // Relative holidays, such as a given weekday occurrence in a month,
                            // are recomputed for the controller's current year; if no such day
                            // exists the minimum date marks the holiday as inactive.
                            if (!Helpers.GetRelativeHoliday(out holidayDate, currentDate.Year, Month, DayOfWeek, Occurrence))
                            {
                                holidayDate = SqlDateTime.MinValue.Value;
                            }
                            break;
                        case HolidayType.Annual:
                            // Annual holidays keep their month and day but move to the current
                            // year; a day that cannot exist in that year falls back to the minimum
                            // date.
                            if (!Helpers.GetAnnualHoliday(out holidayDate, currentDate.Year, holidayDate.Month, holidayDate.Day))
                            {
                                holidayDate = SqlDateTime.MinValue.Value;
                            }
                            break;
                    }
                }

                if (HolidayID != -1)
                {
                    // In Refresh mode, rows that have never been given a hardware slot are not
                    // placed.
                    if (HardwareID < 0 && mode == Mode.Refresh) continue;

                    // An existing mapping is found anywhere in the table; otherwise the first free
                    // slot is taken from the holiday range (0, 20 slots) or the vacation range
                    // (20, 8 slots).
                    HardwareID = Array.FindIndex(holidayMap, item => item == HolidayID);
                    if (HardwareID == -1)
                    {
                        HardwareID = Array.FindIndex(holidayMap, isVacation ? 20 : 0, isVacation ? 8 : 20, item => item == 0);
                    }
                    if (HardwareID > -1)
                    {
                        // Holiday or Vacation Count has change. (Move first item if it needed)
                        if ((HardwareID < 20 && isVacation) || (HardwareID >= 20 && !isVacation))
                        {
                            holidayMap[HardwareID] = 0;
                            await SendHoliday(-1, Name, HardwareID, holidayDate, downloadDate, holidayLength);
                            HardwareID = Array.FindIndex(holidayMap, isVacation ? 20 : 0, isVacation ? 8 : 20, item => item == 0);
                        }
                    }
                    if (HardwareID > -1)
                    {
                        holidayMap[HardwareID] = HolidayID;
                    }
                    else if (isVacation)
                    {
                        // The row fits no free slot in its range, which stops the download.
                        throw new Exception(string.Format("Vacation count > {0}", 8));
                    }
                    else
                    {
                        throw new Exception(string.Format("Holidays count > {0}", 20));
                    }

                    if (mode != Mode.Full)
                    {
                        DateTime DateUpdate = holidayRow.DateUpdate, DateDownload = holidayRow.DateDownload;
                        // Outside Full mode, a row downloaded after its last update and within the
                        // current year is already on the controller, so it is not sent again.
                        if (DateUpdate < DateDownload && DateDownload.Year == currentDate.Year)
                        {
                            continue;
                        }
                    }

                    if (mode == Mode.Refresh)
                    {
                        DateTime DateHoliday = holidayRow.DateHoliday;
                        // In Refresh mode, a row whose stored date still matches the recomputed
                        // date needs no resend.
                        if (DateHoliday.Date == holidayDate.Date && DateHoliday.Month == holidayDate.Month)
                        {
                            continue;
                        }
                    }
                }
                else if (HardwareID == -1 || mode == Mode.Refresh)
                {
                    continue;
                }
                else
                {
                    holidayMap[HardwareID] = 0;
                }

                await SendHoliday(HolidayID, Name, HardwareID, holidayDate, downloadDate, holidayLength);
            }

            if (mode == Mode.Full)
            {
                // Only a Full download also sends blank entries for slots no row claimed, so stale
                // entries on the controller are removed.
                await clearUnusedHolidays();
            }
            await refreshTimer.On(downloadDate);
        }
        protected async Task clearUnusedHolidays()
        {
            for (byte id = 0; id < 20; id++)
            {
                if (holidayMap[id] == 0)    // Empty holiday
                {
                    SENDHOLIDAY cmd = new SENDHOLIDAY()
                    {
                        wSiteNumber = controllerObject.Config.Address,
                        bHolidayNumber = id,
                    };
                    await SendPacket(cmd);
                }
            }
            // Vacation slot k uses two hardware numbers, k + k - 20 and the next one; slot 27
            // clears numbers 34 and 35, matching the numbering used by SendHoliday.
            for (byte id = 20; id < 20 + 8; id++)
            {
                if (holidayMap[id] == 0)     // Empty vacation
                {
                    SENDHOLIDAY cmd = new SENDHOLIDAY()
                    {
                        wSiteNumber = controllerObject.Config.Address,
                        bHolidayNumber = (byte)(id + id - 20),
                    };

                    await SendPacket(cmd);
                    cmd.bHolidayNumber++;
                    await SendPacket(cmd);
                }
            }
        }
        /// <summary>
        /// Sends one slot to the controller and records the download in the database. A holiday
        /// slot takes one packet. A vacation slot takes two: a start entry and an end entry.
        /// </summary>
        protected async Task SendHoliday(int HolidayID, string Name, int HardwareID, DateTime holidayDate, DateTime dowloadDate, int holidayLength)
        {
            SENDHOLIDAY cmd = new SENDHOLIDAY()
            {
                wSiteNumber = controllerObject.Config.Address,
                bHolidayNumber = (byte)HardwareID,
            };

            // The date is set only for a real holiday falling in the download year; otherwise the
            // packet goes out without a date.
            bool activeHoliday = HolidayID > -1 && holidayDate.Year == dowloadDate.Year;
            if (activeHoliday)
            {
                cmd.HolidayDate = holidayDate;
            }
            
            bool overlappedVacation = false;
            if (HardwareID >= 20)
            {
                // Vacation slot 23 becomes hardware number (23 - 20) * 2 + 20 = 26 for the start
                // date and 27 for the end date.
                cmd.bHolidayNumber = (byte)((HardwareID - 20) * 2 + 20);
                await SendPacket(cmd);
                cmd.bHolidayNumber++;
                if (activeHoliday)
                {
                    // The end date is start plus length - 1 days; a vacation starting on the
                    // second-last day of the year with length 5 would end in the next year, so its
                    // end is set to December 31 and a warning is added.
                    DateTime candidate = holidayDate + new TimeSpan(holidayLength - 1, 0, 0, 0);
                    overlappedVacation = candidate.Year != holidayDate.Year;
                    cmd.HolidayDate = overlappedVacation ? new DateTime(holidayDate.Year, 12, 31) : candidate;
                }
            }

            await SendPacket(cmd);

            // Records the slot, date and download time; download later compares DateDownload and
            // DateHoliday with these values to skip rows already sent.
            await sqlAccess.DCDHolidaysMap_UpdateAsync(controllerObject.ID, HolidayID, HardwareID, dowloadDate, holidayDate);

            if (overlappedVacation)
            {
                string strLog = $"Vacation {Name} has overlapped to the next year. Need to separate into two holidays (for a current and upcoming calendar year";
                cmndMsg.AdditionalInfo.Append(LogLevel.Warning, strLog);
            }
        }
        protected void initHolidayMap(IList<DCDHolidaysMap> holidaySet)
        {
            // The map is rebuilt from the rows on every download, so slots follow the database
            // rather than earlier runs.
            Array.Clear(holidayMap, 0, holidayMap.Length);
            foreach (DCDHolidaysMap holidayRow in holidaySet)
            {
                int HardwareID = holidayRow.HardwareID;
                int HolidayID = holidayRow.HolidayID;
                // Only rows with both IDs set claim a slot. A second claim on a slot, or a slot
                // index beyond the table, is logged and ignored, and the first row that claimed
                // the slot keeps it.
                if (HolidayID != -1 && HardwareID != -1)
                {
                    if (HardwareID < holidayMap.Length)
                    {
                        if (holidayMap[HardwareID] != 0)
                        {
                            logger.LogWarning("Wrond info in DcdHolidayMap: SiteID={0}, HolidayID={1}, HardwareID={2}", controllerObject.ID, HolidayID, HardwareID);
                        }
                        else
                        {
                            holidayMap[HardwareID] = HolidayID;
                        }
                    }
                    else
                    {
                        logger.LogWarning("Wrond info in DcdHolidayMap: SiteID={0}, HolidayID={1}, HardwareID={2} ", controllerObject.ID, HolidayID, HardwareID);
                    }
                }
            }
        }
        protected Task<DateTime> GetNextRefresh(DateTime nowTime)
        {
            // Any time in year Y schedules the next refresh for January 1 of Y + 1 at 00:01, when
            // holiday dates must be recomputed for the new year.
            return Task.FromResult(new DateTime(nowTime.Year + 1, 1, 1, 0, 1, 0));
        }
        public RefreshTimer RefreshTimer
        {
            get { return refreshTimer; }
        }
    }
}
