/*
 * Loads the data chart list from the server client and returns it as an observable collection,
 * with a progress task around the call. Each chart is flagged as a full object and has its edit
 * ended before it is copied into the result. Any exception is logged, finishes the task and is
 * reported against the owner rather than rethrown. When loading fails, the caller gets an empty
 * collection.
 */
using DevExpress.Xpf.Editors;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Services.ExternalSystems
{
    using Helpers = GalleLin.Common.Helpers;
    public class DataCharts : IDataCharts
    {
        private readonly ILoggerAdapter<DataCharts> logger;
        private readonly GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems.IDataCharts dataCharts;

        public DataCharts(ILoggerAdapter<DataCharts> logger, GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems.IDataCharts dataCharts)
        {
            this.logger = logger;
            this.dataCharts = dataCharts;
        }

        public async Task<ObservableCollection<DataChart>> GetList(UIElement owner, ILongTask LongTask = null)
        {
            ObservableCollection<DataChart> d = null;

            // If the owner implements ILongTask, it overrides the LongTask argument.
            if (owner is ILongTask)
                LongTask = (ILongTask)owner;
            LongTask?.LongTask?.Start(LongTaskType.LoadDataCharts);
            try
            {
                var collection = await dataCharts.GetList().ConfigureAwait(false);
                {
                    // Every chart is marked as a full object and has EndEdit called before it is
                    // copied into the collection the caller receives.
                    foreach (var item in collection)
                    {
                        item.IsFullObject = true;
                        item.EndEdit();
                    }
                    d = new ObservableCollection<DataChart>(collection);
                    // Finish runs only after the collection is built. If an earlier step throws,
                    // the catch block finishes the task instead, so the task is finished on both
                    // the success path and the failure path.
                    LongTask?.LongTask?.Finish(LongTaskType.LoadDataCharts);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadDataCharts);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // For example, if the client call throws, d stays null and this returns a new empty
            // collection.
            return d ?? new ObservableCollection<DataChart>();
        }

        private enum LongTaskType { LoadDataCharts };
    }
}
