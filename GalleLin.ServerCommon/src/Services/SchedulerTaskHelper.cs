/*
 * Reads stored schedule rows into ScheduledTask objects and writes them back. ReadSchedules maps
 * each row to either a one-time or a periodic schedule, then loads that schedule's parameters and
 * device rows with one query each per schedule. It folds a single object named in the
 * ObjectType/ObjectID parameters into the device list, then rewrites those parameters from the
 * first device. SaveSchedule does the reverse: it fills the same parameters from the first device
 * and builds a Schedule row. Inside one transaction it inserts or updates the row, deletes the old
 * parameter and device rows, and rewrites them all; an ID of int.MaxValue marks a schedule not yet
 * stored.
 */
using GalleLin.ServerCommon.Interfaces;
using GalleLin.DataProvider.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using System;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.ServerCommon.Services
{
    /// <summary>
    /// Converts between stored schedule records and ScheduledTask. The object-related keys in
    /// Parameters are kept in step with the first entry of ScheduleDevices in both directions.
    /// </summary>
    public class SchedulerTaskHelper : ISchedulerTaskHelper
    {
        public async Task<List<ScheduledTask>> ReadSchedules(IMillenniumNet millenniumContext, int OperatorID = 0, ScheduleTaskType ? ScheduleType = null, int? ID = null, bool? OnlyNonGrouped = null)
        {
            var result = new List<ScheduledTask>();
            string database = millenniumContext.GetDatabaseName();
            // OperatorID, ScheduleType, ID and OnlyNonGrouped are passed straight through as query
            // filters; the stored procedure decides how the defaults and nulls narrow the list.
            var schedules = await millenniumContext.Schedules_GetListAsync(ID, OperatorID, ScheduleTypeID : ScheduleType, OnlyNonGrouped : OnlyNonGrouped).ConfigureAwait(false);
            foreach (var rec in schedules)
            {
                ScheduledTask s = new() {
                    ID = rec.ID,
                    TaskType = rec.ScheduleTypeID,
                    Enabled = rec.Enabled,
                    TenantID = rec.TenantID,
                    Database = database,
                    TimeZone = rec.TimeZone,

                };
                if (rec.RunOnce)
                {
                    s.ScheduleType = Common.ScheduleType.OnceAt;
                    // A one-time schedule with no stored date falls back to midnight of the
                    // current local day.
                    s.OnceAtSchedule.StartAt = rec.RunOnceOn ?? DateTime.Today;
                    s.OnceAtSchedule.DeleteOnSuccess = rec.DeleteOnSuccess;
                }
                else
                {
                    s.ScheduleType = Common.ScheduleType.Periodic;
                    if (rec.RunEveryStartDate != null) 
                    {
                        s.PeriodicSchedule.StartDate = (DateTime)rec.RunEveryStartDate;
                    }

                    else
                    {
                        // A missing start date becomes the moment of reading, so the same row can
                        // give a different StartDate on each read.
                        s.PeriodicSchedule.StartDate = System.DateTime.Now;
                    }

                    if (rec.RunEveryEndDate != null)
                    {
                        s.PeriodicSchedule.EndDate = (DateTime)rec.RunEveryEndDate;
                    }
                    else
                    {
                        // A missing end date is read as no end date, which sets NoEndDate below.
                        s.PeriodicSchedule.EndDate = PublicConst.MaxDateTime;
                    }
                    // NoEndDate is true both for a null end date and for a stored
                    // PublicConst.MaxDateTime, which SaveSchedule writes when NoEndDate is set.
                    s.PeriodicSchedule.NoEndDate = s.PeriodicSchedule.EndDate == PublicConst.MaxDateTime;      
                    // A null day of month leaves RunOnDayOfMonth at its default, and only a value
                    // above zero switches to day-of-month mode on the next lines.
                    if (rec.RunEveryDayOfMonth != null) s.PeriodicSchedule.RunOnDayOfMonth = (short)rec.RunEveryDayOfMonth;
                    s.PeriodicSchedule.RecurrenceType = rec.RecurrenceType;
                    s.PeriodicSchedule.DayNumber = rec.RecurrenceOnDay;
                    s.PeriodicSchedule.DayOfWeek = rec.DayOfWeek;
                    s.PeriodicSchedule.Month = rec.Month;
                    s.PeriodicSchedule.IsRunOnDayOfMonth = s.PeriodicSchedule.RunOnDayOfMonth > 0;

                    // Weekday flags are decoded only in weekday mode. Each flag comes from the
                    // same stored RunEveryDay integer, with null treated as 0; SaveSchedule writes
                    // that integer back through DaysOfWeekToInt.
                    if (!s.PeriodicSchedule.IsRunOnDayOfMonth)
                    {
                        s.PeriodicSchedule.Sunday = ScheduledTask.Periodic.IsDayWeekSelected(rec.RunEveryDay == null ? 0 : (int)rec.RunEveryDay, System.DayOfWeek.Sunday);
                        s.PeriodicSchedule.Monday = ScheduledTask.Periodic.IsDayWeekSelected(rec.RunEveryDay == null ? 0 : (int)rec.RunEveryDay, System.DayOfWeek.Monday);
                        s.PeriodicSchedule.Tuesday = ScheduledTask.Periodic.IsDayWeekSelected(rec.RunEveryDay == null ? 0 : (int)rec.RunEveryDay, System.DayOfWeek.Tuesday);
                        s.PeriodicSchedule.Wednesday = ScheduledTask.Periodic.IsDayWeekSelected(rec.RunEveryDay == null ? 0 : (int)rec.RunEveryDay, System.DayOfWeek.Wednesday);
                        s.PeriodicSchedule.Thursday = ScheduledTask.Periodic.IsDayWeekSelected(rec.RunEveryDay == null ? 0 : (int)rec.RunEveryDay, System.DayOfWeek.Thursday);
                        s.PeriodicSchedule.Friday = ScheduledTask.Periodic.IsDayWeekSelected(rec.RunEveryDay == null ? 0 : (int)rec.RunEveryDay, System.DayOfWeek.Friday);
                        s.PeriodicSchedule.Saturday = ScheduledTask.Periodic.IsDayWeekSelected(rec.RunEveryDay == null ? 0 : (int)rec.RunEveryDay, System.DayOfWeek.Saturday);
                    }    

                    s.PeriodicSchedule.Occur = rec.RunEveryOccursOnce; 
                    switch (s.PeriodicSchedule.Occur)
                    {
                        // Null time fields are skipped, so AtTime or EveryTimePeriod keep the
                        // defaults of the new PeriodicSchedule.
                        case OccurType.OnceAt:
                            if (rec.RunEveryOccursOnceAt != null)
                                s.PeriodicSchedule.AtTime = (DateTime)rec.RunEveryOccursOnceAt;
                            break;
                        case OccurType.EveryMinutes:
                        case OccurType.EveryHours:
                            if (rec.RunEveryOccursEveryTimePeriod != null)
                                s.PeriodicSchedule.EveryTimePeriod = (short)rec.RunEveryOccursEveryTimePeriod;
                            break;
                    }
                    // The from and to window is read for every mode except OnceAt, including
                    // modes not listed in the switch above.
                    if (s.PeriodicSchedule.Occur != OccurType.OnceAt)
                    {
                        if (rec.RunEveryOccursEveryStartAt != null)
                            s.PeriodicSchedule.OccurFrom = (DateTime)rec.RunEveryOccursEveryStartAt;
                        if (rec.RunEveryOccursEveryEndAt != null) 
                            s.PeriodicSchedule.OccurTo = (DateTime)rec.RunEveryOccursEveryEndAt;
                    }      

                }
                // Parameters are fetched per schedule after the row is mapped, so reading N
                // schedules runs N parameter queries and N device queries.
                foreach (var paramRec in await millenniumContext.ScheduleParameters_GetListAsync(s.ID).ConfigureAwait(false))
                {
                    s.Parameters.Add(paramRec.ParamName, paramRec.ParamValue);
                }
                // Moves the value stored under GlobalHardwareTypeID to GlobalHardwareType and
                // drops the old key.
                if (s.Parameters.ContainsKey("GlobalHardwareTypeID"))
                {
                    s.Parameters["GlobalHardwareType"] = s.Parameters["GlobalHardwareTypeID"];
                    s.Parameters.Remove("GlobalHardwareTypeID");
                }

                // A schedule that names one object through parameters gets it as its first device.
                // HardwareType is derived from the object type, and ObjectID is converted with 0
                // given as the fallback. The object keys are removed so that the block at the end
                // rebuilds them from the device.
                if (s.Parameters.ContainsKey("ObjectType") && s.Parameters.ContainsKey("ObjectID"))
                {
                    var ObjType = s.Parameters["ObjectType"].ToEnum<ObjectType>();
                    s.ScheduleDevices.Add(new()
                    {
                        ObjectID = Converter.ToInt32(s.Parameters["ObjectID"],0),
                        ObjectType = ObjType,
                        HardwareType = ObjType.ObjectType2HardwareType()
                    });
                    s.Parameters.Remove("ObjectType");
                    s.Parameters.Remove("ObjectID");
                    s.Parameters.Remove("HardwareType");
                    s.Parameters.Remove("GlobalHardwareTypeID");
                }    

                var scheduledObjects = await millenniumContext.ScheduleDevices_GetListAsync(s.ID).ConfigureAwait(false); 
                foreach (var device in scheduledObjects)
                {
                    var sdev = new ScheduledTask.ScheduleDevice() { HardwareType = device.HardwareTypeID, ObjectID = device.ObjectID, ObjectType = device.ObjectTypeID };
                    // Device rows equal to an entry already in the list, including the one built
                    // from parameters, are not added twice.
                    if (!s.ScheduleDevices.Contains(sdev)) s.ScheduleDevices.Add(sdev);
                }
                if (s.ScheduleDevices.Count > 0) 
                {
                    // Parameters are rewritten from the first device only. GlobalHardwareType is
                    // left untouched for a Group, because a group's global type is not derived
                    // from its object type.
                    s.Parameters["HardwareType"] = s.ScheduleDevices[0].ObjectType.ObjectType2HardwareType().ToString();
                    s.Parameters["ObjectType"] = s.ScheduleDevices[0].ObjectType.ToString();
                    if (s.ScheduleDevices[0].ObjectType != ObjectType.Group)
                       s.Parameters["GlobalHardwareType"] = s.ScheduleDevices[0].ObjectType.ObjectType2GlobalHardwareType().ToString();
                    s.Parameters["ObjectID"] = s.ScheduleDevices[0].ObjectID.ToString();
                }
                result.Add(s);
            }   

            return result;
        }
        public async Task<int> SaveSchedule(IMillenniumNet millenniumContext, ScheduledTask task, int OperatorID = 0)
        {
            // With devices present, the four object parameters are always overwritten from the
            // first device. Without devices, an existing ObjectType only refreshes HardwareType.
            if (task.ScheduleDevices.Count > 0)
            {
                task.Parameters["HardwareType"] = task.ScheduleDevices[0].ObjectType.ObjectType2HardwareType().ToString();
                task.Parameters["ObjectType"] = task.ScheduleDevices[0].ObjectType.ToString();
                task.Parameters["GlobalHardwareType"] = task.ScheduleDevices[0].ObjectType.ObjectType2GlobalHardwareType().ToString();
                task.Parameters["ObjectID"] = task.ScheduleDevices[0].ObjectID.ToString();
            }
            else if (task.Parameters.ContainsKey("ObjectType"))
            {
                task.Parameters["HardwareType"] = task.Parameters["ObjectType"].ToEnum<ObjectType>().ObjectType2HardwareType().ToString();
            }
            //Operator ID в параметрах задачи для обработки выполнения задачи вне подключения мнолицы
            if (task.TaskType == ScheduleTaskType.ViewAction)
            {
                task.Parameters["OperatorID"] = OperatorID.ToString();
            }
            // For an existing schedule, a missing row for this ID and OperatorID raises
            // ExecutionException before anything is written.
            if (task.ID != int.MaxValue)
            {
                var oldTask = await millenniumContext.Schedules_GetListAsync(ID: task.ID, OperatorID).ConfigureAwait(false);
                if (oldTask.FirstOrDefault() == null) throw new ExecutionException($"Schedule with ID {task.ID} not found.", true);
            }
            Schedule schedule = new()
            {
                ID = task.ID,
                TenantID = task.TenantID,
                ScheduleTypeID = task.TaskType,
                RunOnce = (task.ScheduleType == ScheduleType.OnceAt),
                Enabled = task.Enabled,
                TimeZone = task.TimeZone
            };
            if (schedule.RunOnce)
            {
                schedule.RunOnceOn = task.OnceAtSchedule.StartAt;
                schedule.DeleteOnSuccess = task.OnceAtSchedule.DeleteOnSuccess;
            }
            else
            {
                schedule.RunEveryStartDate = task.PeriodicSchedule.StartDate;
                // NoEndDate is stored as PublicConst.MaxDateTime, which ReadSchedules turns back
                // into NoEndDate.
                schedule.RunEveryEndDate = task.PeriodicSchedule.NoEndDate ? PublicConst.MaxDateTime : task.PeriodicSchedule.EndDate;
            }
            // Recurrence fields are copied from PeriodicSchedule for one-time schedules as well.
            schedule.RecurrenceType = task.PeriodicSchedule.RecurrenceType;
            schedule.RecurrenceOnDay = task.PeriodicSchedule.DayNumber;
            schedule.DayOfWeek = task.PeriodicSchedule.DayOfWeek;
            schedule.Month = task.PeriodicSchedule.Month;
            if (task.PeriodicSchedule.IsRunOnDayOfMonth)
            {
                schedule.RunEveryDayOfMonth = task.PeriodicSchedule.RunOnDayOfMonth;
            }
            else
            {
                // In weekday mode, the day of month is stored as 0 so that a later read does not
                // switch into day-of-month mode.
                schedule.RunEveryDayOfMonth = 0;
                schedule.RunEveryDay = task.PeriodicSchedule.DaysOfWeekToInt();
            }

            schedule.RunEveryOccursOnce = task.PeriodicSchedule.Occur;
            // OccurFrom and OccurTo are stored only for the minute and hour modes, although
            // ReadSchedules reads them for every mode except OnceAt.
            switch (task.PeriodicSchedule.Occur)
            {
                case OccurType.OnceAt:
                    schedule.RunEveryOccursOnceAt = task.PeriodicSchedule.AtTime;
                    break;
                case OccurType.EveryMinutes:
                case OccurType.EveryHours:
                    schedule.RunEveryOccursEveryTimePeriod = task.PeriodicSchedule.EveryTimePeriod;
                    schedule.RunEveryOccursEveryStartAt = task.PeriodicSchedule.OccurFrom;
                    schedule.RunEveryOccursEveryEndAt = task.PeriodicSchedule.OccurTo;
                    break;
            }
            schedule.Notification = task.Notification;
            // A transaction is started here only when the context has none. When the caller
            // already owns one, transaction stays null, so commit and dispose are left to the
            // caller.
            var transaction = (millenniumContext.CurrentTransaction == null) ? await millenniumContext.BeginTransactionAsync().ConfigureAwait(false) : null;
            try
            {
                // Adding returns the row with its assigned ID, and that ID is used for every
                // parameter and device row written below.
                if (schedule.ID == int.MaxValue)
                {
                    var tmp = await millenniumContext.Schedules_AddAsync(schedule).ConfigureAwait(false);
                    task.ID = tmp.ID;
                }
                else
                {
                    await millenniumContext.Schedules_UpdateAsync(schedule).ConfigureAwait(false);
                    // On update, the existing parameter and device rows are deleted so that the
                    // loops below can rewrite the full current set.
                    await millenniumContext.ScheduleParameters_DeleteAsync(task.ID).ConfigureAwait(false);
                    await millenniumContext.ScheduleDevices_DeleteAsync(task.ID).ConfigureAwait(false);
                }
                if (!task.Parameters.ContainsKey("ObjectType") || !task.Parameters.ContainsKey("ObjectID") || !task.Parameters.ContainsKey("HardwareType"))
                {
                    if (task.ScheduleDevices.Count > 0)
                    {
                        task.Parameters["ObjectType"] = task.ScheduleDevices[0].ObjectType.ToString();
                        task.Parameters["ObjectID"] = task.ScheduleDevices[0].ObjectID.ToString();
                        task.Parameters["HardwareType"] = task.ScheduleDevices[0].ObjectType.ObjectType2HardwareType().ToString();
                        task.ScheduleDevices.RemoveAt(0);
                    }
                }
                if (task.Parameters.ContainsKey("ObjectType"))
                {
                    // For a group, GlobalHardwareType comes from the stored group's
                    // GlobalObjectTypeID. If the group is not found, the value derived earlier
                    // from the object type stays.
                    if (task.Parameters["ObjectType"] == ObjectType.Group.ToString())
                    {
                        if (task.Parameters.ContainsKey("ObjectID"))
                        {
                            var Group = (await millenniumContext.Groups_GetListAsync(Converter.ToInt32(task.Parameters["ObjectID"])).ConfigureAwait(false)).FirstOrDefault();
                            if (Group != null) task.Parameters["GlobalHardwareType"] = Group.GlobalObjectTypeID.ToString();
                        }
                    }
                    else task.Parameters["GlobalHardwareType"] = task.Parameters["ObjectType"].ToEnum<ObjectType>().ObjectType2GlobalHardwareType().ToString();
                }
                // Empty Name or Description values are dropped and not stored as parameter rows.
                if (task.Parameters.ContainsKey("Name") && string.IsNullOrEmpty(task.Parameters["Name"]))
                {
                    task.Parameters.Remove("Name");
                }
                if (task.Parameters.ContainsKey("Description") && string.IsNullOrEmpty(task.Parameters["Description"]))
                {
                    task.Parameters.Remove("Description");
                }
                // Each parameter is written with a running index 0, 1, 2 and so on, in the
                // dictionary's enumeration order.
                int count = 0;
                foreach (var param in task.Parameters)
                {
                    await millenniumContext.ScheduleParameters_UpdateAsync(task.ID, count++, new ScheduleParameter() { ParamName = param.Key, ParamValue = param.Value }).ConfigureAwait(false);
                }
                foreach (var schDevice in task.ScheduleDevices)
                {
                        // The stored HardwareTypeID is recomputed from the device's ObjectType, so
                        // the device's own HardwareType value is not saved.
                        await millenniumContext.ScheduleDevices_AddAsync(new ScheduleDevice { HardwareTypeID = schDevice.ObjectType.ObjectType2HardwareType(), ObjectID = schDevice.ObjectID, ObjectTypeID = schDevice.ObjectType, ScheduleID = task.ID }).ConfigureAwait(false);
                    
                }
                // If any write throws, Commit is skipped and the transaction started here is only
                // disposed.
                transaction?.Commit();
                
            }
            catch
            {
                throw;
            }
            finally
            {
                transaction?.Dispose();
            }
            // For a new schedule this is the ID assigned by the add, which is also set on the
            // passed task.
            return task.ID;
        }   
    }
}
