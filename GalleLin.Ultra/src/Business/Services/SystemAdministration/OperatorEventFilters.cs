/*
 * Loads the operator event filters from the server client into an ObservableCollection for a UI
 * owner, with start and finish notifications of a long-running task around the call. Errors are
 * logged, reported against the owner through the HTTP error handler, and swallowed. Callers
 * therefore get a collection rather than an exception from the fetch.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using IOperatorEventFiltersClient = GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.IOperatorEventFilters;

namespace GalleLin.Ultra.Business.Services.SystemAdministration
{
    public class OperatorEventFilters : IOperatorEventFilters
    {
        private readonly ILoggerAdapter<OperatorEventFilters> logger;
        private readonly IOperatorEventFiltersClient operatorEventFilters;

        public OperatorEventFilters(ILoggerAdapter<OperatorEventFilters> logger, IOperatorEventFiltersClient operatorEventFilters)
        {
            this.logger = logger;
            this.operatorEventFilters = operatorEventFilters;
        }
        public async Task<ObservableCollection<OperatorEventFilter>> GetList(UIElement owner, ILongTask LongTask = null)
        {
            var result = new ObservableCollection<OperatorEventFilter>();
            if (owner is ILongTask obj)
            {
                LongTask = obj;
            }
            // The task key is LoadOperatorLevels, the only member of this class's own enum. Finish
            // must use the same key on both paths so that the started task is closed.
            LongTask?.LongTask?.Start(LongTaskType.LoadOperatorLevels);

            try
            {
                var r = await operatorEventFilters.GetList().ConfigureAwait(false);

                // A null list from the client throws here and takes the catch path. An empty list
                // yields an empty collection.
                foreach (var item in r)
                {
                    item.EndEdit();
                }
                result = new ObservableCollection<OperatorEventFilter>(r);

                LongTask?.LongTask?.Finish(LongTaskType.LoadOperatorLevels);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, GalleLin.Common.Helpers.GetFullName(this));
                // Finish is called here as well as in the try block, so the task is closed whether
                // the fetch succeeds or fails.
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
