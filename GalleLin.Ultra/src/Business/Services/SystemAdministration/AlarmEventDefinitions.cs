/*
 * Loads alarm event definitions and alarm event types from a server client interface and wraps
 * them in observable collections for UI binding, reporting progress through an optional ILongTask.
 * Each loader starts a long-task marker, awaits the server call, and finishes the marker on both
 * success and failure. On failure it logs the exception and hands it to
 * HttpExceptionParcer.RequestErrorParce instead of throwing. GetAlarms builds on GetList, so it
 * shares its error handling and empty-result behaviour.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Collections.ObjectModel;
using GalleLin.Common.Interfaces;

using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using System.Windows;
using GalleLin.Ultra.Extentions;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Services.SystemAdministration;

public class AlarmEventDefinitions : IAlarmEventDefinitions
{
    private readonly Ultra.Interfaces.ServerClient.SystemAdministration.IAlarmEventDefinitions alarmEventDefinitions;
    private readonly ILoggerAdapter<AlarmEventDefinitions> logger;
    public AlarmEventDefinitions(ILoggerAdapter<AlarmEventDefinitions> logger,Ultra.Interfaces.ServerClient.SystemAdministration.IAlarmEventDefinitions alarmEventDefinitions)
    {
        this.logger = logger;
        this.alarmEventDefinitions = alarmEventDefinitions;
    }
    public async Task<ObservableCollection<AlarmEventDefinition>> GetList(UIElement owner, ILongTask? LongTask = null)
    {
        ObservableCollection<AlarmEventDefinition>? result = null;
        // An owner that itself implements ILongTask takes precedence over any LongTask argument,
        // so the argument only matters for owners that do not.
        if (owner is ILongTask longTask)
            LongTask = longTask;
        LongTask?.LongTask?.Start(LongTaskType.LoadAlarmEventDefinition);
        try
        {
            // ConfigureAwait(false) lets the rest of the method continue off the caller's context,
            // so the collection may be built and the marker finished on a thread-pool thread.
            var res = await alarmEventDefinitions.GetList().ConfigureAwait(false);
            foreach (var item in res)
            {
                item.EndEdit();
            }
            result = new ObservableCollection<AlarmEventDefinition>(res);
            LongTask?.LongTask?.Finish(LongTaskType.LoadAlarmEventDefinition);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            LongTask?.LongTask?.Finish(LongTaskType.LoadAlarmEventDefinition);
            HttpExceptionParcer.RequestErrorParce(owner, ex, null);
        }
        // Failures are swallowed: the caller gets a collection either way, empty when the request
        // failed.
        return result ?? new ObservableCollection<AlarmEventDefinition>();
    }
    public async Task<ObservableCollection<AlarmEventType>> GetEvents(UIElement owner, ILongTask? LongTask = null)
    {
        ObservableCollection<AlarmEventType>? result = null;
        if (owner is ILongTask longTask)
            LongTask = longTask;
        LongTask?.LongTask?.Start(LongTaskType.LoadEvents);
        try
        {
            var res = await alarmEventDefinitions.GetEvents().ConfigureAwait(false);
            result = new ObservableCollection<AlarmEventType>(res);
            LongTask?.LongTask?.Finish(LongTaskType.LoadEvents);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            LongTask?.LongTask?.Finish(LongTaskType.LoadEvents);
            HttpExceptionParcer.RequestErrorParce(owner, ex, null);
        }
        return result ?? new ObservableCollection<AlarmEventType>();
    }
    public async Task<ObservableCollection<BaseHardwareClass>> GetAlarms(UIElement owner, ILongTask? LongTask = null)
    {
        var lst=await GetList(owner, LongTask);
        // Keeps only definitions with IsAlarm set and projects each to a BaseHardwareClass tagged
        // AlarmEventDefinition; for example, three definitions of which two are alarms yield two
        // entries, and a failed load yields none.
        return new ObservableCollection<BaseHardwareClass>(lst.Where(x=>x.IsAlarm).Select(x=>new BaseHardwareClass() { ID= x.ID, TenantID=x.TenantID, Name=x.Name, ObjectType= ObjectType.AlarmEventDefinition }));
    }
    /// <summary>
    /// Keys for the long-task marker; Start and Finish receive the same value within each loader so
    /// the two calls pair up.
    /// </summary>
    enum LongTaskType
    {
        LoadAlarmEventDefinition,
        LoadEvents,
    }
}
