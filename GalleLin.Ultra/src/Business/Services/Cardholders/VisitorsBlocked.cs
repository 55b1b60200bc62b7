/*
 * Loads blocked-visitor records through the ServerClient IVisitorsBlocked and returns them as an
 * ObservableCollection. Each record gets IsFullObject set to true and EndEdit called before the
 * collection is built from the fetched list. Progress is bracketed by Start and Finish on an
 * optional long-task indicator, preferring the owner when it implements ILongTask. Exceptions
 * never escape: they are logged, the indicator is finished, the owner and error go to
 * HttpExceptionParcer, and an empty collection is returned.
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

public class VisitorsBlocked(
    ILoggerAdapter<VisitorsBlocked> logger,
    Ultra.Interfaces.ServerClient.Cardholders.IVisitorsBlocked visitorsBlocked
) : IVisitorsBlocked
{
    #region örda-fields-1n193

    private readonly ILoggerAdapter<VisitorsBlocked> logger = logger;
    private readonly Ultra.Interfaces.ServerClient.Cardholders.IVisitorsBlocked visitorsBlocked = visitorsBlocked;

    #endregion

    public async Task<ObservableCollection<ClientCommon.WebServiceModels.Cardholders.VisitorBlocked>> GetList(UIElement owner, Ultra.Interfaces.ILongTask LongTask = null)
    {
        ObservableCollection<ClientCommon.WebServiceModels.Cardholders.VisitorBlocked> items = null;

        // An owner implementing ILongTask replaces the LongTask argument, even a non-null one.
        if (owner is Ultra.Interfaces.ILongTask)
        {
            LongTask = (Ultra.Interfaces.ILongTask)owner;
        }

        LongTask?.LongTask?.Start(LongTaskType.LoadVisitorsBlocked);

        try
        {
            // The local visitorsBlocked hides the field, so the field is reached as
            // this.visitorsBlocked; after this await, execution may continue on a thread-pool
            // thread.
            var visitorsBlocked = await this.visitorsBlocked.GetList(default).ConfigureAwait(false);

            foreach (var visitorBlocked in visitorsBlocked)
            {
                visitorBlocked.IsFullObject = true;
                visitorBlocked.EndEdit();
            }

            // Because items is assigned only here, an exception in the fetch or in any loop
            // iteration leaves it null.
            items = new ObservableCollection<ClientCommon.WebServiceModels.Cardholders.VisitorBlocked>(visitorsBlocked);

            LongTask?.LongTask?.Finish(LongTaskType.LoadVisitorsBlocked);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this));

            // Ensures the indicator started earlier is finished after a failure too.
            LongTask?.LongTask?.Finish(LongTaskType.LoadVisitorsBlocked);

            HttpExceptionParcer.RequestErrorParce(owner, ex);
        }

        // Null items, from any caught exception, becomes an empty collection.
        return items ?? [];
    }

    /// <summary>
    /// Identifies this load in the Start and Finish calls so both refer to the same operation.
    /// </summary>
    private enum LongTaskType
    {
        LoadVisitorsBlocked
    }
}
