/*
 * Fetches the DCD site list from the server client, calls EndEdit on each site and wraps them in
 * an observable collection for binding. Progress is shown through an ILongTask, and failures are
 * logged and reported through the owner instead of being rethrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.DCD
{
    using Helpers = GalleLin.Common.Helpers;
    /// <summary>
    /// Loads the DCD sites, showing progress on the calling screen.
    /// </summary>
    public class Sites : ISites
    {
        private readonly ILoggerAdapter<Sites> logger;
        private readonly global::GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.ISites sites;

        public Sites(ILoggerAdapter<Sites> logger, global::GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.ISites sites)
        {
            this.logger = logger;
            this.sites = sites;
        }

        public async Task<ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDSite>> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            // An owner that implements ILongTask replaces the LongTask argument; with neither, no
            // progress is shown.
            if (owner is ILongTask ownedLongTask)
            {
                LongTask = ownedLongTask;
            }
            LongTask?.LongTask?.Start(LongTaskType.LoadSites);
            ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDSite>? res = null;

            try
            {
                // After ConfigureAwait(false) the rest may run off the UI thread; a null list
                // throws in the loop and lands in the catch.
                var items = await sites.GetList().ConfigureAwait(false);
                foreach (var item in items)
                {
                    item.EndEdit();
                }
                res = new(items);

                LongTask?.LongTask?.Finish(LongTaskType.LoadSites);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                // Finish runs on both paths, so LoadSites stops before the error is reported.
                LongTask?.LongTask?.Finish(LongTaskType.LoadSites);
                HttpExceptionParcer.RequestErrorParce(owner, ex, null);
            }

            // A failed load yields an empty collection, never null.
            return res ?? [];
        }

        private enum LongTaskType
        {
            LoadSites
        }
    }
}
