/*
 * Fetches alarm acknowledgement messages from the server client, marks each as a full object,
 * calls EndEdit on it and returns them as an observable collection. Start and Finish of the
 * long-task indicator bracket the request on both paths. A failure is logged, reported to the
 * owner and yields an empty collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.EventMonitor;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Services.EventMonitor;
using Helpers = GalleLin.Common.Helpers;

public class AlarmAckMessages(ILoggerAdapter<AlarmAckMessages> logger, GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition.IAlarmAckMessages alarmAckMessages) : IAlarmAckMessages
{
    #region Enums

    private enum LongTaskType
    {
        LoadAlarmAckMessage
    }

    #endregion Enums

    public async Task<ObservableCollection<AlarmAckMessage>> Get(UIElement owner, ILongTask? LongTask = null)
    {
        // When the owner is itself an ILongTask it wins over the argument.
        LongTask = owner as ILongTask ?? LongTask;
        LongTask?.LongTask?.Start(LongTaskType.LoadAlarmAckMessage);
        try
        {
            var res = await alarmAckMessages.Get().ConfigureAwait(false);

            foreach (var item in res)
            {
                item.IsFullObject = true;
                item.EndEdit();
            }

            var result = new ObservableCollection<AlarmAckMessage>(res);
            // A throw before this line skips it, which is why the catch calls Finish as well.
            LongTask?.LongTask?.Finish(LongTaskType.LoadAlarmAckMessage);
            return result;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this));

            LongTask?.LongTask?.Finish(LongTaskType.LoadAlarmAckMessage);
            owner.RequestErrorParce(ex);
        }
        return [];
    }
}
