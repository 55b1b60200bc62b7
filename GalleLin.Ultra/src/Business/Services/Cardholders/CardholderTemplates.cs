/*
 * Loads cardholder templates through the ServerClient ICardholderTemplates and returns them as an
 * ObservableCollection. GetList wraps the fetch in Start and Finish calls on a long-task
 * indicator, marks each template as a full object and calls EndEdit on it. On any exception it
 * logs, finishes the indicator and passes the owner and error to HttpExceptionParcer; the result
 * is then empty, never null.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.Business.Services.Cardholders;
using Helpers = GalleLin.Common.Helpers;

public class CardholderTemplates(
    ILoggerAdapter<CardholderTemplates> logger,
    Ultra.Interfaces.ServerClient.Cardholders.ICardholderTemplates cardholderTemplates
) : ICardholderTemplates
{
    #region örda-fields-1n190

    private readonly ILoggerAdapter<CardholderTemplates> logger = logger;
    private readonly Ultra.Interfaces.ServerClient.Cardholders.ICardholderTemplates cardholderTemplates = cardholderTemplates;

    #endregion

    public async Task<ObservableCollection<ClientCommon.WebServiceModels.Cardholders.CardholderTemplate>> GetList(UIElement owner, Ultra.Interfaces.ILongTask LongTask = null)
    {
        ObservableCollection<ClientCommon.WebServiceModels.Cardholders.CardholderTemplate> items = null;

        // An owner that itself implements ILongTask takes precedence and replaces whatever
        // LongTask argument the caller passed.
        if (owner is Ultra.Interfaces.ILongTask)
        {
            LongTask = (Ultra.Interfaces.ILongTask)owner;
        }

        // The null-conditionals let loading run without progress tracking when no ILongTask is
        // available or its LongTask member is null.
        LongTask?.LongTask?.Start(LongTaskType.LoadRCD);

        try
        {
            // ConfigureAwait(false) lets the rest of the method, including Finish and the error
            // handling, continue off the caller's synchronization context.
            var rcdtouples = await cardholderTemplates.GetList(default).ConfigureAwait(false);

            foreach (var rcdtouple in rcdtouples)
            {
                rcdtouple.IsFullObject = true;
                rcdtouple.EndEdit();
            }

            // items is set only after every element is processed, so a failure partway through the
            // loop discards the whole batch.
            items = new ObservableCollection<ClientCommon.WebServiceModels.Cardholders.CardholderTemplate>(rcdtouples);

            LongTask?.LongTask?.Finish(LongTaskType.LoadRCD);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this));

            LongTask?.LongTask?.Finish(LongTaskType.LoadRCD);

            HttpExceptionParcer.RequestErrorParce(owner, ex);
        }

        // If the fetch or the loop threw (a null list from the server also throws in foreach),
        // items is still null and an empty collection comes back.
        return items ?? [];
    }

    private enum LongTaskType
    {
        LoadRCD
    }
}
