/*
 * Loads the alarm external command list from the server client and wraps the whole list in one
 * AlarmExternalCommandSettings object inside an observable collection. Like the other loaders, it
 * brackets the request with long-task Start and Finish. On any exception it logs it, passes it to
 * the owner and returns an empty collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.EventMonitor;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.AlarmEventDefinition;

namespace GalleLin.Ultra.Business.Services.EventMonitor;
using Helpers = GalleLin.Common.Helpers;

public class AlarmExternalCommands(ILoggerAdapter<AlarmExternalCommands> logger, GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition.IAlarmExternalCommands alarmExternalCommands) : IAlarmExternalCommands
{
    #region Enums

    private enum LongTaskType
    {
        LoadAlarmExternalCommand
    }

    #endregion Enums

    public async Task<ObservableCollection<AlarmExternalCommandSettings>> Get(UIElement owner, ILongTask? LongTask = null)
    {
        LongTask = owner as ILongTask ?? LongTask;
        LongTask?.LongTask?.Start(LongTaskType.LoadAlarmExternalCommand);
        try
        {
            var settings = new AlarmExternalCommandSettings(new ObservableCollection<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.AlarmExternalCommand>(
                await alarmExternalCommands.GetList().ConfigureAwait(false)));
            // On success the collection holds exactly one settings object, even when the server
            // returned no commands; only a failure gives an empty one.
            var result = new ObservableCollection<AlarmExternalCommandSettings>();
            result.Add(settings);
            LongTask?.LongTask?.Finish(LongTaskType.LoadAlarmExternalCommand);
            return result;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this));

            LongTask?.LongTask?.Finish(LongTaskType.LoadAlarmExternalCommand);
            owner.RequestErrorParce(ex);
        }
        return [];
    }
}
