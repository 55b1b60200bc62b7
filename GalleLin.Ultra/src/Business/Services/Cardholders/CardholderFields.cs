/*
 * Loads the cardholder field list from the server client for a UI caller, using the same flow as
 * the custom field service. Each returned item is marked as a full object and has EndEdit called
 * before the list is copied into an ObservableCollection. A long task is started around the
 * request, taken from the owner if it implements ILongTask, otherwise from the argument. Failures
 * are logged and reported through HttpExceptionParcer, and an empty collection is returned.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using System.Collections.ObjectModel;
using System.Windows;
using CardholderField = GalleLin.ClientCommon.WebServiceModels.CardholderField;

namespace GalleLin.Ultra.Business.Services.Cardholders;
using Helpers = GalleLin.Common.Helpers;
public class CardholderFields : ICardholderFields
{
    private readonly ILoggerAdapter<CardholderFields> logger;
    private readonly Ultra.Interfaces.ServerClient.Cardholders.ICardholderFields cardholderFields;

    public CardholderFields(ILoggerAdapter<CardholderFields> logger, Ultra.Interfaces.ServerClient.Cardholders.ICardholderFields cardholderFields)
    {
        this.logger = logger;
        this.cardholderFields = cardholderFields;
    }

    public async Task<ObservableCollection<CardholderField>> GetList(UIElement owner, ILongTask LongTask = null)
    {
        ObservableCollection<CardholderField> items = null;
        if (owner is ILongTask longTask)
            LongTask = longTask;

        LongTask?.LongTask?.Start(LongTaskType.LoadCardholderField);
        try
        {
            // If this returns null, the foreach throws, which the catch handles, so the caller
            // still gets an empty list.
            var response = await cardholderFields.GetList().ConfigureAwait(false);
            foreach (var item in response)
            {
                item.IsFullObject = true;
                item.EndEdit();
            }
            items = new ObservableCollection<CardholderField>(response);

            LongTask?.LongTask?.Finish(LongTaskType.LoadCardholderField);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this));
            LongTask?.LongTask?.Finish(LongTaskType.LoadCardholderField);
            HttpExceptionParcer.RequestErrorParce(owner, ex);
        }
        // Here items is null only when the try block threw before its assignment.
        return items ?? new ObservableCollection<CardholderField>();
    }

    enum LongTaskType
    {
        LoadCardholderField
    }
}
