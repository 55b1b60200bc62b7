/*
 * Fetches the cardholder custom field list through the server client and hands it to the UI as an
 * ObservableCollection. Before wrapping, each item gets IsFullObject set to true and EndEdit
 * called. A long-task tracker is started before the request and finished on both the success and
 * error paths. Errors are logged and passed with the owner to HttpExceptionParcer. The method then
 * returns an empty collection rather than throwing, so its result is never null.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using System.Collections.ObjectModel;
using System.Windows;


namespace GalleLin.Ultra.Business.Services.Cardholders;
using Helpers = GalleLin.Common.Helpers;
public class CardholderCustomFields : ICardholderCustomFields
{
    private readonly ILoggerAdapter<CardholderCustomFields> logger;
    private readonly Ultra.Interfaces.ServerClient.Cardholders.ICardholderCustomFields cardholderCustomFields;

    public CardholderCustomFields(ILoggerAdapter<CardholderCustomFields> logger, Ultra.Interfaces.ServerClient.Cardholders.ICardholderCustomFields cardholderCustomFields)
    {
        this.logger = logger;
        this.cardholderCustomFields = cardholderCustomFields;
    }

    public async Task<ObservableCollection<CardholderCustomField>> GetList(UIElement owner, ILongTask LongTask = null)
    {
        ObservableCollection<CardholderCustomField> items = null;
        // An owner element that implements ILongTask overrides the LongTask argument, which is
        // then ignored.
        if (owner is ILongTask longTask)
            LongTask = longTask;

        LongTask?.LongTask?.Start(LongTaskType.LoadCardholderCustomField);
        try
        {
            // ConfigureAwait(false) means the code after this await is not tied to the caller's
            // captured context.
            var response = await cardholderCustomFields.Get().ConfigureAwait(false);
            foreach (var item in response)
            {
                item.IsFullObject = true;
                item.EndEdit();
            }
            items = new ObservableCollection<CardholderCustomField>(response);

            LongTask?.LongTask?.Finish(LongTaskType.LoadCardholderCustomField);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this));
            LongTask?.LongTask?.Finish(LongTaskType.LoadCardholderCustomField);
            HttpExceptionParcer.RequestErrorParce(owner, ex);
        }
        return items ?? new ObservableCollection<CardholderCustomField>();
    }

    enum LongTaskType
    {
        LoadCardholderCustomField
    }
}
