/*
 * Requests the RCD relay list through IRcdRelays, calls EndEdit on each relay and returns the
 * relays in a new ObservableCollection. An optional ILongTask, or the owner itself when it
 * implements that interface, is started before the call and finished on both success and failure.
 * Exceptions are logged, passed with the owner to HttpExceptionParcer and turned into an empty
 * result.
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
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.DCD
{
    using Helpers = GalleLin.Common.Helpers;
    public class RcdRealays : IRcdRealays
    {
        private readonly ILoggerAdapter<RcdRealays> logger;
        private readonly IRcdRelays rcdRelays;

        public RcdRealays(ILoggerAdapter<RcdRealays> logger, IRcdRelays rcdRelays)
        {
            this.logger = logger;
            this.rcdRelays = rcdRelays;
        }

        public async Task<ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDRcdRelay>> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            // If owner implements ILongTask, it is used in place of the LongTask argument.
            if (owner is ILongTask ownedLongTask)
            {
                LongTask = ownedLongTask;
            }
            LongTask?.LongTask?.Start(LongTaskType.LoadRCDRelay);
            ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDRcdRelay>? res = null;

            try
            {
                var resaol = await rcdRelays.GetList().ConfigureAwait(false);
                foreach (var item in resaol)
                {
                    item.EndEdit();
                }
                // The ObservableCollection constructor copies the returned items into a new
                // collection that this method owns.
                res = new(resaol);

                LongTask?.LongTask?.Finish(LongTaskType.LoadRCDRelay);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                // Finishing here as well keeps the task started above from being left open when
                // the request fails.
                LongTask?.LongTask?.Finish(LongTaskType.LoadRCDRelay);
                HttpExceptionParcer.RequestErrorParce(owner, ex, null);
            }

            // The empty collection stands in for the null left behind by a caught exception.
            return res ?? [];

        }

        private enum LongTaskType
        {
            LoadRCDRelay
        }
    }
}
