/*
 * Retrieves floor maps from the server client and exposes them as an ObservableCollection. GetList
 * wraps the call in Start and Finish on an optional long-task object and flags each map as a full
 * object, calling EndEdit on it before wrapping. On failure it logs the exception, hands it to the
 * owner and returns an empty collection.
 */
using GalleLin.Common;
using System.Collections.ObjectModel;
using System.Windows;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.Maps;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.Business.Services.Maps
{
    public class FloorMaps : IFloorMaps
    {
        private readonly ILoggerAdapter<FloorMaps> logger;
        private readonly Ultra.Interfaces.ServerClient.Maps.IFloorMaps floorMaps;

        public FloorMaps(ILoggerAdapter<FloorMaps> logger, Ultra.Interfaces.ServerClient.Maps.IFloorMaps floorMaps)
        {
            this.logger = logger;
            this.floorMaps = floorMaps;
        }

        public async Task<ObservableCollection<FloorMap>> GetList(UIElement owner, Ultra.Interfaces.ILongTask? LongTask = null)
        {
            ObservableCollection<FloorMap>? result = null;

            if (owner is Ultra.Interfaces.ILongTask)
                LongTask = (Ultra.Interfaces.ILongTask)owner;

            // Progress is only reported when the owner or the argument supplies an ILongTask whose
            // LongTask member is non-null.
            LongTask?.LongTask?.Start(LongTaskType.LoadFloorMaps);

            try
            {
                IEnumerable<FloorMap>? value = await floorMaps.GetList().ConfigureAwait(false);

                foreach (BaseClass baseClass in value)
                {
                    baseClass.IsFullObject = true;
                    baseClass.EndEdit();
                }

                result = new ObservableCollection<FloorMap>(value);

                LongTask?.LongTask?.Finish(LongTaskType.LoadFloorMaps);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, this.GetFullName());
                LongTask?.LongTask?.Finish(LongTaskType.LoadFloorMaps);
                owner.RequestErrorParce(ex);
            }

            // An empty collection here means either that there are no maps or that a failed load
            // has already been reported to the owner.
            return result ?? new();
        }

        private enum LongTaskType
        {
            LoadFloorMaps,
        }
    }
}
