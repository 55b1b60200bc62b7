/*
 * Retrieves the regions from the server client and returns them as an observable collection,
 * reporting progress through an optional long-task indicator. After the await, each region is
 * marked IsFullObject and has EndEdit called. The regions are then wrapped and the task is
 * finished under the LoadRegion key. Any exception is logged, the task is finished and the error
 * is passed with the owner to HttpExceptionParcer. The method then returns an empty collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.Mercury
{
    /// <summary>
    /// Регионы
    /// </summary>
    public class Regions : Interfaces.HardwareConfiguration.Mercury.IRegions
    {
        readonly ILoggerAdapter<Regions> logger;
        /// <summary>
        /// Server client for regions, stored under the name outputs; its GetList supplies the
        /// items.
        /// </summary>
        readonly Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IRegions outputs;
        readonly Ultra.Models.GlobalData globalData;

        /// <inheritdoc cref="Regions"/>
        public Regions(ILoggerAdapter<Regions> logger,
            Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IRegions outputs,
            Ultra.Models.GlobalData globalData
            )
        {
            this.logger = logger;
            this.outputs = outputs;
            this.globalData = globalData;
        }

        enum LongTaskType
        {
            LoadRegion
        }

        /// <summary>
        /// Получить список регионов
        /// </summary>
        public async Task<ObservableCollection<MercuryRegion>> GetList(UIElement owner, ILongTask? LongTask = null) {
            ObservableCollection<MercuryRegion> data = null;
            // When the owner implements ILongTask, it is used in place of any LongTask argument.
            if (owner is ILongTask)
                LongTask = (ILongTask)owner;
            LongTask?.LongTask?.Start(LongTaskType.LoadRegion);
            try
            {
                // After this await with ConfigureAwait(false), the rest of the method may run off
                // the UI thread.
                var items = await outputs.GetList().ConfigureAwait(false);
                foreach (var item in items)
                {
                    // Marking IsFullObject before EndEdit means every region is flagged complete
                    // by the time its edit is ended.
                    item.IsFullObject = true;
                    item.EndEdit();
                }
                data = new ObservableCollection<MercuryRegion>(items);
                LongTask?.LongTask?.Finish(LongTaskType.LoadRegion);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, GalleLin.Common.Helpers.GetFullName(this, nameof(GetList)));
                // Finish runs in the catch too, so the LoadRegion task is closed whether or not
                // the request succeeds.
                LongTask?.LongTask?.Finish(LongTaskType.LoadRegion);
                // Failures are shown through the owner and not thrown to the caller. A null server
                // list also throws in the foreach and lands here.
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // data is null only after an exception, in which case an empty collection is returned.
            return data ?? [];
        }

    }
}
