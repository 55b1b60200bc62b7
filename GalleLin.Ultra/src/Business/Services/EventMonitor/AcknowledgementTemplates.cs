/*
 * Loads acknowledgement templates through the injected server client, sets IsFullObject and calls
 * EndEdit on each, and returns them in an observable collection. A long-task indicator is started
 * before the request and finished on both success and failure. Any exception is logged and passed
 * to the owner instead of propagating.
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

public class AcknowledgementTemplates(ILoggerAdapter<AcknowledgementTemplates> logger, GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition.IAcknowledgementTemplates templates) : IAcknowledgementTemplates
{
    #region Enums

    private enum LongTaskType
    {
        LoadAcknowledgementTemplate
    }

    #endregion Enums

    public async Task<ObservableCollection<AcknowledgementTemplate>> Get(UIElement owner, ILongTask? LongTask = null)
    {
        // An owner that implements ILongTask overrides the argument; with neither, the
        // null-conditional Start and Finish calls below do nothing.
        LongTask = owner as ILongTask ?? LongTask;
        LongTask?.LongTask?.Start(LongTaskType.LoadAcknowledgementTemplate);
        try
        {
            var res = await templates.Get().ConfigureAwait(false);

            foreach (var item in res)
            {
                item.IsFullObject = true;
                item.EndEdit();
            }

            var result = new ObservableCollection<AcknowledgementTemplate>(res);
            LongTask?.LongTask?.Finish(LongTaskType.LoadAcknowledgementTemplate);
            return result;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this));

            LongTask?.LongTask?.Finish(LongTaskType.LoadAcknowledgementTemplate);
            owner.RequestErrorParce(ex);
        }
        // Reached only after the catch, so callers get an empty collection, never null.
        return [];
    }
}
