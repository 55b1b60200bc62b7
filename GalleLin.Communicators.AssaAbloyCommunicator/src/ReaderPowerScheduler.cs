using GalleLin.AssaAbloyWrapper.AccessControl;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
using ScheduleType = GalleLin.Common.AssaAbloy.ScheduleType;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    /// <summary>
    /// Mirrors the stored reader power schedules (the AssaAbloy schedules a reader with scheduled
    /// power names) and sends them to the readers as the lock's scheduler items.
    /// </summary>
    internal class ReaderPowerScheduler
    {
        public class Item
        {
            public int ID;
            public string Name;
            public ScheduleType Type;
            public int SleepPeriod;
            /// <summary>
            /// Bit 0 Sunday ... bit 6 Saturday.
            /// </summary>
            public byte Days;
            /// <summary>
            /// The four contact times; null where a time is not enabled.
            /// </summary>
            public DateTime?[] ContactTimes = new DateTime?[4];
        }

        /// <summary>
        /// Sends the schedule in one SETCONFIGPARAM payload: the scheduler type (the ScheduleType
        /// value: none, simple, day of week, comm user), the sleep period, the days and the four
        /// contact times as hour * 256 + minute, 0xFFFF for a time not enabled.
        /// </summary>
        public static void Modify(Dsr dsr, Reader.Item reader, Item schedule)
        {
            var cmd = new DeviceSpecificCommandType();
            cmd.commandName = SpecificCommandType.Config;

            var payload = new CommandPayload();
            payload.Items.Add(new ConfigItem { Command = (int)Commands.CONFIGITEM_SCHEDULER_TYPE, Param = new ParamValue { Type = "U8", Value = ((int)schedule.Type).ToString() } });
            payload.Items.Add(new ConfigItem { Command = (int)Commands.CONFIGITEM_SCHEDULER_PERIOD, Param = new ParamValue { Type = "U8", Value = schedule.SleepPeriod.ToString() } });
            payload.Items.Add(new ConfigItem { Command = (int)Commands.CONFIGITEM_SCHEDULER_DOW, Param = new ParamValue { Type = "U8", Value = schedule.Days.ToString() } });
            for (var i = 0; i < 4; i++)
            {
                var time = schedule.ContactTimes[i];
                var value = time.HasValue ? time.Value.Hour * 256 + time.Value.Minute : 0xFFFF;
                payload.Items.Add(new ConfigItem { Command = (int)Commands.CONFIGITEM_SCHEDULER_HM1 + i, Param = new ParamValue { Type = "U16", Value = value.ToString() } });
            }
            cmd.commandPayload = payload.SerializeToXmlElement();

            // Errors from the controller are not caught here; Update catches them per reader.
            dsr.clientAccessControl.deviceSpecificCommand(reader.Address, cmd);
        }

        /// <summary>
        /// Sends the schedule with this id to every reader whose power follows it and reports one
        /// status per reader, so one failing reader does not stop the rest.
        /// </summary>
        public static void Update(CommandMessage cmd, Dsr dsr, int id)
        {
            try
            {
                var readers = Reader.GetToDownloadList(dsr)
                                    .Where(v => v.Power == ReaderPower.Scheduled && v.ScheduleID == id);

                if (readers.Count() == 0)
                {
                    dsr.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.NoElementToDownload);
                    return;
                }

                var schedule = GetItem(id, GetList());

                foreach (var reader in readers)
                {
                    try
                    {
                        Modify(dsr, reader, schedule);
                        dsr.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadElement, "", reader.Name);
                    }
                    catch (Exception ex)
                    {
                        dsr.DebugLogger.WriteError("ReaderPowerScheduler.Update(): Controller {0}:{1}, Reader {2}:{3}", ex, dsr.Name, dsr.ID, reader.Name, reader.ID);
                        dsr.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.NoElement, ex.Message, reader.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                dsr.DebugLogger.WriteError("ReaderPowerScheduler.Update():", ex);
                dsr.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.NoDownloadedElement, ex.Message);
            }
        }

        /// <summary>
        /// Never returns null; a missing id yields an item with ID -1 (scheduler type none, no
        /// times).
        /// </summary>
        public static Item GetItem(int id, IEnumerable<Item> mapPower)
        {
            return mapPower.FirstOrDefault(v => v.ID == id) ?? new Item { ID = -1 };
        }

        /// <summary>
        /// The query runs lazily each time the result is enumerated.
        /// </summary>
        public static IEnumerable<Item> GetList()
        {
            return AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloySchedules_GetList().Select(val =>
             new Item
             {
                 ID = val.ID,
                 Name = val.Name,
                 Type = val.ScheduleType,
                 SleepPeriod = val.SleepPeriod,
                 Days = (byte)((val.Sunday ? 1 : 0) | (val.Monday ? 2 : 0) | (val.Tuesday ? 4 : 0) | (val.Wednesday ? 8 : 0)
                               | (val.Thursday ? 16 : 0) | (val.Friday ? 32 : 0) | (val.Saturday ? 64 : 0)),
                 ContactTimes = new[]
                 {
                     val.ContactTime1Enabled ? val.ContactTime1 : null,
                     val.ContactTime2Enabled ? val.ContactTime2 : null,
                     val.ContactTime3Enabled ? val.ContactTime3 : null,
                     val.ContactTime4Enabled ? val.ContactTime4 : null,
                 }
             });
        }
    }
}
