/*
 * Retrieves operator levels from the server client, calls EndEdit on each returned item and
 * exposes them as an ObservableCollection. A long-task start and finish bracket the request.
 * Failures are logged and routed to the HTTP error handler with the owner, leaving an empty
 * collection as the result.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using IOperatorLevelsClient = GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.IOperatorLevels;

namespace GalleLin.Ultra.Business.Services.SystemAdministration
{
    public class OperatorLevels : IOperatorLevels
    {
        private readonly ILoggerAdapter<OperatorLevels> logger;
        private readonly IOperatorLevelsClient operatorLevels;

        public OperatorLevels(ILoggerAdapter<OperatorLevels> logger, IOperatorLevelsClient operatorLevels)
        {
            this.logger = logger;
            this.operatorLevels = operatorLevels;
        }
        public async Task<ObservableCollection<OperatorLevel>> GetList(UIElement owner, ILongTask LongTask = null)
        {
            var result = new ObservableCollection<OperatorLevel>();
            if (owner is ILongTask obj)
            {
                LongTask = obj;
            }
            LongTask?.LongTask?.Start(LongTaskType.LoadOperatorLevels);

            try
            {
                var r = await operatorLevels.GetList().ConfigureAwait(false);

                foreach (var item in r)
                {
                    // Each item gets EndEdit before it is wrapped, and the collection is built
                    // only after the whole loop has run.
                    item.EndEdit();
                }
                // The ObservableCollection constructor copies the items into a new collection, so
                // later changes to the client's list are not reflected here.
                result = new ObservableCollection<OperatorLevel>(r);

                LongTask?.LongTask?.Finish(LongTaskType.LoadOperatorLevels);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, GalleLin.Common.Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadOperatorLevels);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            return result ?? [];
        }

        enum LongTaskType
        {
            LoadOperatorLevels,
        }
    }
}
