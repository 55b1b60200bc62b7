/*
 * Builds scheduled-task reports for one database and operator. Each schedule is read through
 * ISchedulerTaskHelper, mapped with AutoMapper to the web service ScheduledTask model, filtered,
 * and flattened into ReportScheduledTask or ReportScheduledDevice rows. Both public methods switch
 * the shared millenniumContext to the requested database before any read. Their operator-command
 * lists go through FillGrouppedOperatorCommands, which edits the caller's list in place so that
 * grouped start and end schedules appear as named pairs. The Get*Param helpers read the string
 * Parameters dictionary and fall back to an empty string or a default value.
 */
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ReportCommon.Models;
using GalleLin.ReportServerCommon.Interfaces;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using WebServiceModels = GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.ReportServerCommon.Services;

public partial class Reports : IReports
{
    /// <summary>
    /// Runs one read per entry in filter.ScheduleTaskType and appends that type's rows to a single
    /// result, so the rows come out in the filter's order, each labelled with its type's
    /// description. An empty ScheduleTaskType list gives an empty result.
    /// </summary>
    public async Task<IList<ReportScheduledTask>> Schedule(string DatabaseName, int OperatorID, ReportScheduledTaskFilters filter)
    {
        var result = new List<ReportScheduledTask>();
        try
        {
            // The context is shared, so it must point at the requested database before
            // ReadSchedules uses it.
            millenniumContext.ChangeDatabase(DatabaseName);

            var scheduleHelper = serviceProvider.GetService<ISchedulerTaskHelper>();

            foreach (ScheduleTaskType scheduleTask in filter.ScheduleTaskType)
            {
                var scheduleTasks = await scheduleHelper.ReadSchedules(millenniumContext, OperatorID, scheduleTask).ConfigureAwait(false);

                // The ScheduleType and Enabled filters below work on the mapped web service model,
                // not on the data provider entities.
                List<WebServiceModels.SystemAdministration.ScheduledTask> tasks = mapper.Map<List<ScheduledTask>, List<WebServiceModels.SystemAdministration.ScheduledTask>>(scheduleTasks);

                //ScheduleTypes & Enabled
                if (tasks.Count > 0 && filter.ScheduleType != null)
                    tasks = tasks.Where(t => t.ScheduleType == filter.ScheduleType.Value).ToList();

                if (tasks.Count > 0 && filter.Enabled != null)
                    tasks = tasks.Where(t => t.Enabled == filter.Enabled.Value).ToList();

                // Only operator commands have grouped start/end pairs. The Enabled filter is
                // passed on so that the merged pairs obey the same rule; the ScheduleType filter
                // above is not passed on.
                if (scheduleTask == ScheduleTaskType.OperatorCommand)
                    await FillGrouppedOperatorCommands(DatabaseName, OperatorID, filter.Enabled, tasks).ConfigureAwait(false);

                // The description attribute of the task type becomes TypeName on every row from
                // this pass.
                result.AddRange(ToReportGroupScheduledTask(tasks, AttributeHelper.GetDescriptionAttribute(scheduleTask)));
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this));
            // A bare throw rethrows with the original stack trace after the error is logged under
            // this object's full type name.
            throw;
        }

        return result;
    }

    /// <summary>
    /// Mutates operatorCommands in place. Each group found for the operator contributes its start
    /// and end schedules, and any copies of those schedules already in the list are replaced.
    /// </summary>
    private async Task FillGrouppedOperatorCommands(string DatabaseName, int OperatorID, bool? isEnabled, List<WebServiceModels.SystemAdministration.ScheduledTask> operatorCommands)
    {
        var scheduleHelper = serviceProvider.GetRequiredService<ISchedulerTaskHelper>();

        millenniumContext.ChangeDatabase(DatabaseName);

        List<GroupedSchedule> groupedOperatorCommands = new();
        // Each grouped row holds the IDs of a start schedule and an end schedule, which are read
        // one at a time below.
        IList<ScheduleGrouped> schedulesGrouped = await millenniumContext.SchedulesGrouped_GetListAsync(OperatorID: OperatorID).ConfigureAwait(false);
        foreach (ScheduleGrouped item in schedulesGrouped)
        {
            GroupedSchedule schedule = new()
            {
                ID = item.ID,
                Name = item.Name
            };
            groupedOperatorCommands.Add(schedule);

            // A lookup by ID yields at most the first match. A missing schedule leaves
            // StartSchedule null, and the group is dropped later.
            var startSchedule = (await scheduleHelper.ReadSchedules(millenniumContext, ID: item.StartScheduleID).ConfigureAwait(false)).FirstOrDefault();

            if (startSchedule != null)
            {
                schedule.StartSchedule = mapper.Map<ScheduledTask, WebServiceModels.SystemAdministration.ScheduledTask>(startSchedule);
                // The group's TenantID comes only from the start schedule.
                schedule.TenantID = startSchedule.TenantID;
                // CompanyID and Database are reset to 0 and an empty string on both halves before
                // they are merged into the report list.
                schedule.StartSchedule.CompanyID = 0;
                schedule.StartSchedule.Database = string.Empty;
            };

            var endSchedule = (await scheduleHelper.ReadSchedules(millenniumContext, ID: item.EndScheduleID).ConfigureAwait(false)).FirstOrDefault();
            if (endSchedule != null)
            {
                schedule.EndSchedule = mapper.Map<ScheduledTask, WebServiceModels.SystemAdministration.ScheduledTask>(endSchedule);
                schedule.EndSchedule.CompanyID = 0;
                schedule.EndSchedule.Database = string.Empty;
            }
        }
        if (groupedOperatorCommands != null)
        {
            // A group is kept only when both halves match the Enabled filter, so a group with one
            // enabled and one disabled half drops out for either filter value. Groups whose
            // StartSchedule or EndSchedule was not found are dropped first.
            groupedOperatorCommands.RemoveAll(g => g.StartSchedule == null || g.EndSchedule == null);
            if (groupedOperatorCommands.Count > 0 && isEnabled != null)
                groupedOperatorCommands = groupedOperatorCommands.Where(gt => gt.StartSchedule.Enabled == isEnabled.Value && gt.EndSchedule.Enabled == isEnabled.Value).ToList();
            groupedOperatorCommands.ForEach(goc =>
            {
                // Renames the halves so that ToReportGroupScheduledTask and ScheduleByDevices show
                // them as a pair. For example, a group named "Night" yields "Night (Start)" and
                // "Night (End)".
                goc.StartSchedule.Parameters["Name"] = goc.Name + " (Start)";
                goc.EndSchedule.Parameters["Name"] = goc.Name + " (End)";
                // Removing by ID first prevents duplicates. For example, if the list holds IDs 5,
                // 7 and 9 and a group's halves are 5 and 12, the list becomes 7, 9, 5, 12, so
                // grouped halves move to the end.
                operatorCommands.RemoveAll(o => o.ID == goc.StartSchedule.ID || o.ID == goc.EndSchedule.ID);
                operatorCommands.AddRange([goc.StartSchedule, goc.EndSchedule]);
            });
        }
    }

    /// <summary>
    /// Copies the fields of both the one-time schedule and the periodic schedule for every task,
    /// whatever its ScheduleType. A task with no "Name" parameter gets an empty Name.
    /// </summary>
    private List<ReportScheduledTask> ToReportGroupScheduledTask(List<WebServiceModels.SystemAdministration.ScheduledTask> tasks, string taskType)
    {
        return tasks.Select(t => new ReportScheduledTask
        {
            ID = t.ID,
            Name = GetStringParam(t.Parameters, "Name"),
            TypeName = taskType,
            TenantID = t.TenantID,
            Enabled = t.Enabled,
            TaskType = t.TaskType,
            ScheduleType = t.ScheduleType,
            OnceStartAt = t.OnceAtSchedule.StartAt,
            DeleteOnSuccess = t.OnceAtSchedule.DeleteOnSuccess,
            StartDate = t.PeriodicSchedule.StartDate,
            EndDate = t.PeriodicSchedule.EndDate,
            NoEndDate = t.PeriodicSchedule.NoEndDate,
            IsRunOnDayOfMonth = t.PeriodicSchedule.IsRunOnDayOfMonth,
            RunOnDayOfMonth = t.PeriodicSchedule.RunOnDayOfMonth,
            Sunday = t.PeriodicSchedule.Sunday,
            Monday = t.PeriodicSchedule.Monday,
            Tuesday = t.PeriodicSchedule.Tuesday,
            Wednesday = t.PeriodicSchedule.Wednesday,
            Thursday = t.PeriodicSchedule.Thursday,
            Friday = t.PeriodicSchedule.Friday,
            Saturday = t.PeriodicSchedule.Saturday,
            Occur = t.PeriodicSchedule.Occur,
            AtTime = t.PeriodicSchedule.AtTime,
            EveryTimePeriod = t.PeriodicSchedule.EveryTimePeriod,
            OccurFrom = t.PeriodicSchedule.OccurFrom,
            OccurTo = t.PeriodicSchedule.OccurTo
        }).ToList();
    }

    /// <summary>
    /// Returns an empty string when the dictionary is null, empty or lacks the key, so callers
    /// never handle a missing parameter themselves.
    /// </summary>
    private string GetStringParam(Dictionary<string, string> @params, string name)
    {
        if (@params != null && @params.Count > 0 && @params.ContainsKey(name))
            return @params[name];
        return string.Empty;
    }

    private TEnum GetEnumParam<TEnum>(Dictionary<string, string> @params, string name) where TEnum : struct
    {
        string p = GetStringParam(@params, name);
        // When parsing fails, including on the empty string returned for a missing key, e keeps
        // default(TEnum), whose underlying value is 0. Enum.TryParse also accepts numeric strings.
        _ = Enum.TryParse(p, out TEnum e);
        return e;
    }

    private int GetIntParam(Dictionary<string, string> @params, string name)
    {
        string p = GetStringParam(@params, name);
        // A missing or non-numeric value, such as "12a", yields 0.
        _ = int.TryParse(p, out int i);
        return i;
    }

    /// <summary>
    /// Lists operator commands only, one row per schedule, with the target objects and hardware
    /// type resolved. The result is then filtered by filter.GlobalHardwareType and passed to
    /// UpdateDeviceName.
    /// </summary>
    public async Task<IList<ReportScheduledDevice>> ScheduleByDevices(string DatabaseName, int OperatorID, ReportScheduledDeviceFilter filter)
    {

        var result = new List<ReportScheduledDevice>();
        try
        {
            millenniumContext.ChangeDatabase(DatabaseName);
            var scheduleHelper = serviceProvider.GetService<ISchedulerTaskHelper>();

            var scheduleTasks = await scheduleHelper.ReadSchedules(millenniumContext, OperatorID, ScheduleTaskType.OperatorCommand).ConfigureAwait(false);
            List<WebServiceModels.SystemAdministration.ScheduledTask> operatorCommands = mapper.Map<List<ScheduledTask>, List<WebServiceModels.SystemAdministration.ScheduledTask>>(scheduleTasks);
            if (operatorCommands.Count > 0 && filter.Enabled != null)
                operatorCommands = operatorCommands.Where(t => t.Enabled == filter.Enabled.Value).ToList();

            // The Enabled filter was already applied to the plain commands. Passing it again
            // applies it to the merged group halves, which require both halves to match.
            await FillGrouppedOperatorCommands(DatabaseName, OperatorID, filter.Enabled, operatorCommands);
            foreach (var item in operatorCommands)
            {
                var r = new ReportScheduledDevice()
                {
                    GlobalHardwareType = GetEnumParam<GlobalHardwareType>(item.Parameters, "GlobalHardwareType"),
                    HardwareType = GetEnumParam<HardwareType>(item.Parameters, "HardwareType"),
                    Command = GetEnumParam<HardwareCommands>(item.Parameters, "CommandID"),
                    ID = item.ID,
                    Name = GetStringParam(item.Parameters, "Name"),
                    TenantID = item.TenantID,
                    Enabled = item.Enabled,
                    TaskType = item.TaskType,
                    ScheduleType = item.ScheduleType,
                    OnceStartAt = item.OnceAtSchedule.StartAt,
                    DeleteOnSuccess = item.OnceAtSchedule.DeleteOnSuccess,
                    StartDate = item.PeriodicSchedule.StartDate,
                    EndDate = item.PeriodicSchedule.EndDate,
                    NoEndDate = item.PeriodicSchedule.NoEndDate,
                    IsRunOnDayOfMonth = item.PeriodicSchedule.IsRunOnDayOfMonth,
                    RunOnDayOfMonth = item.PeriodicSchedule.RunOnDayOfMonth,
                    Sunday = item.PeriodicSchedule.Sunday,
                    Monday = item.PeriodicSchedule.Monday,
                    Tuesday = item.PeriodicSchedule.Tuesday,
                    Wednesday = item.PeriodicSchedule.Wednesday,
                    Thursday = item.PeriodicSchedule.Thursday,
                    Friday = item.PeriodicSchedule.Friday,
                    Saturday = item.PeriodicSchedule.Saturday,
                    Occur = item.PeriodicSchedule.Occur,
                    AtTime = item.PeriodicSchedule.AtTime,
                    EveryTimePeriod = item.PeriodicSchedule.EveryTimePeriod,
                    OccurFrom = item.PeriodicSchedule.OccurFrom,
                    OccurTo = item.PeriodicSchedule.OccurTo
                };
                // ObjectsIDs and ObjectTypes are parallel arrays. They hold one element per
                // ScheduleDevices entry, or exactly one element taken from the task's parameters
                // when that list is empty (0 and the enum default if the parameters are missing).
                // So index 0 always exists below.
                r.ObjectsIDs = item.ScheduleDevices.Count > 0 ? item.ScheduleDevices.Select(d => d.ObjectID).ToArray() : [GetIntParam(item.Parameters, "ObjectID")];
                r.ObjectTypes = item.ScheduleDevices.Count > 0 ? item.ScheduleDevices.Select(d => d.ObjectType).ToArray() : [GetEnumParam<ObjectType>(item.Parameters, "ObjectType")];

                r.CommandName = AttributeHelper.GetDescriptionAttribute(r.Command);
                // The hardware type is derived from the first object type when the
                // "GlobalHardwareType" parameter is missing or unparseable, and also when the
                // "ObjectType" parameter says TimeZone. That check reads the parameter, not
                // ScheduleDevices.
                if (r.GlobalHardwareType == GlobalHardwareType.NotSet || GetEnumParam<ObjectType>(item.Parameters, "ObjectType") == ObjectType.TimeZone)
                {
                    r.GlobalHardwareType = Converter.ObjectType2GlobalHardwareType(r.ObjectTypes[0]);
                }

                // FILTER : GlobalHardwareType needs to match
                if (filter.GlobalHardwareType == GlobalHardwareType.NotSet || r.GlobalHardwareType == filter.GlobalHardwareType)
                {
                    // A filter value of NotSet keeps every row. TypeName is filled only for rows
                    // that are kept.
                    r.TypeName = AttributeHelper.GetDescriptionAttribute(r.GlobalHardwareType);
                    result.Add(r);
                }
            }

            // GET OBJECT'S NAME
            await UpdateDeviceName(OperatorID, result);
        }
        catch (Exception ex)
        {
            // The error is logged and then rethrown unchanged, so callers still see the failure.
            logger.LogError(ex, Helpers.GetFullName(this));
            throw;
        }

        return result;
    }
}
