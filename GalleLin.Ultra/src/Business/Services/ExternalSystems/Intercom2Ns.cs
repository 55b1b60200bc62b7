/*
 * Retrieves the Intercom2N records from the server client, flags each as a full object, calls
 * EndEdit on it and returns them in an observable collection. The long-task indicator is started
 * before the request and finished on either outcome. Exceptions are logged, passed to the owner
 * through RequestErrorParce and replaced by an empty result.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Services.ExternalSystems;
using Helpers = GalleLin.Common.Helpers;

public class Intercom2Ns(ILoggerAdapter<Intercom2Ns> logger, GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems.IIntercom2Ns intercoms) : IIntercom2Ns
{
    #region Enums

    private enum LongTaskType
    {
        LoadIntecoms
    }

    #endregion Enums

    public async Task<ObservableCollection<Intercom2N>> GetList(UIElement owner, ILongTask? LongTask = null)
    {
        LongTask = owner as ILongTask ?? LongTask;
        LongTask?.LongTask?.Start(LongTaskType.LoadIntecoms);
        try
        {
            var building = await intercoms.GetList().ConfigureAwait(false);

            // Every item is flagged and ended before the collection is built, so the caller
            // receives them all in that state.
            foreach (var item in building)
            {
                item.IsFullObject = true;                
                item.EndEdit();
            }
            
            var result = new ObservableCollection<Intercom2N>(building);
            LongTask?.LongTask?.Finish(LongTaskType.LoadIntecoms);
            return result;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this));

            LongTask?.LongTask?.Finish(LongTaskType.LoadIntecoms);
            owner.RequestErrorParce(ex);
        }
        return [];
    }
}
