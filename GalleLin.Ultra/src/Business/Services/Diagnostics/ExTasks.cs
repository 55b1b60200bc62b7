/*
 * Loads the list of ExTaskType items from the server-side IExTasks client into an
 * ObservableCollection. Start is called on the long task before the request and Finish on both
 * paths. Failures are logged and reported to the owner, and the method still returns a collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.Diagnostics;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Services.Diagnostics
{
    using Helpers = GalleLin.Common.Helpers;
    /// <inheritdoc />
    public class ExTasks : IExTasks
    {
        private readonly ILoggerAdapter<ExTasks> logger;
        private readonly GalleLin.Ultra.Interfaces.ServerClient.Diagnostics.IExTasks exTasks;


        /// <summary>
        /// Type operation to Long task
        /// </summary>
        private enum LongTaskType
        {
            LoadExTasksList = 0,
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public ExTasks(
            ILoggerAdapter<ExTasks> logger,
            GalleLin.Ultra.Interfaces.ServerClient.Diagnostics.IExTasks exTasks)
        {
            this.logger = logger;
            this.exTasks = exTasks;
        }

        /// <inheritdoc />
        public async Task<ObservableCollection<ExTaskType>> GetList(UIElement owner, ILongTask LongTask = null)
        {
            ObservableCollection<ExTaskType> list = null;

            // An owner implementing ILongTask replaces the LongTask argument. When neither is
            // present, no progress calls are made.
            if (owner is ILongTask task) LongTask = task;
            LongTask?.LongTask?.Start(LongTaskType.LoadExTasksList);

            try
            {
                // The server items are wrapped as they arrive, with no conversion. Because of
                // ConfigureAwait(false), the code after this await may run off the caller's
                // context.
                var data = await exTasks.GetList().ConfigureAwait(false);
                list = new ObservableCollection<ExTaskType>(data);

                LongTask?.LongTask?.Finish(LongTaskType.LoadExTasksList);
            }
            catch (Exception e)
            {
                // Errors are swallowed here rather than propagated: they are logged, the long task
                // is finished, and the exception is handed to the owner.
                logger.LogError(e, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadExTasksList);
                owner.RequestErrorParce(e);
            }

            // Returns an empty collection instead of null when the request failed.
            return list ?? new ObservableCollection<ExTaskType>();
        }
    }
}
