/*
 * Loads cardholder drop-down field entities through the ServerClient IDropDownFields and returns
 * them as an ObservableCollection. Each entity is flagged IsFullObject and has EndEdit called
 * before the collection is built. A long-task indicator, taken from the owner when it implements
 * ILongTask, otherwise from the argument, is started first and finished whether the fetch succeeds
 * or fails. Errors are logged and routed with the owner to HttpExceptionParcer, and an empty
 * collection is returned in that case.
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

public class DropDownFields(
    ILoggerAdapter<DropDownFields> logger,
    Ultra.Interfaces.ServerClient.Cardholders.IDropDownFields dropDownFields
) : IDropDownFields
{
    #region örda-fields-1n192

    private readonly ILoggerAdapter<DropDownFields> logger = logger;
    private readonly Ultra.Interfaces.ServerClient.Cardholders.IDropDownFields dropDownFields = dropDownFields;

    #endregion

    public async Task<ObservableCollection<ClientCommon.WebServiceModels.Cardholders.CardholderDropDownEntity>> GetList(UIElement owner, Ultra.Interfaces.ILongTask LongTask = null)
    {
        ObservableCollection<ClientCommon.WebServiceModels.Cardholders.CardholderDropDownEntity> items = null;

        // The owner's own ILongTask wins over the optional argument when both exist.
        if (owner is Ultra.Interfaces.ILongTask)
        {
            LongTask = (Ultra.Interfaces.ILongTask)owner;
        }

        LongTask?.LongTask?.Start(LongTaskType.LoadDropDownFields);

        try
        {
            // The local dropDownFields shadows the field of the same name, hence
            // this.dropDownFields for the call; the continuation may run off the caller's context
            // because of ConfigureAwait(false).
            var dropDownFields = await this.dropDownFields.GetList(default).ConfigureAwait(false);

            foreach (var dropDownField in dropDownFields)
            {
                dropDownField.IsFullObject = true;
                dropDownField.EndEdit();
            }

            // Constructed only after the loop finishes, so an exception on any element leaves
            // items null.
            items = new ObservableCollection<ClientCommon.WebServiceModels.Cardholders.CardholderDropDownEntity>(dropDownFields);

            LongTask?.LongTask?.Finish(LongTaskType.LoadDropDownFields);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this));

            // Finish runs here as well, so the indicator stopped on success is also stopped after
            // a failure.
            LongTask?.LongTask?.Finish(LongTaskType.LoadDropDownFields);

            HttpExceptionParcer.RequestErrorParce(owner, ex);
        }

        // On failure this yields an empty collection, so callers can bind the result without a
        // null check.
        return items ?? [];
    }

    private enum LongTaskType
    {
        LoadDropDownFields
    }
}
