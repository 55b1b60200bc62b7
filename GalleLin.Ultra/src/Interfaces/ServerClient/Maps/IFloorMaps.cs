/*
 * Asynchronous contract for reading, adding, updating and deleting floor maps, and for querying
 * item statuses in batches. Every method takes an optional CancellationToken whose default value
 * never cancels.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using System.Collections.Generic;


namespace GalleLin.Ultra.Interfaces.ServerClient.Maps
{

    public interface IFloorMaps
    {
        /// <summary>
        /// Takes a whole batch of status requests and returns the statuses as one sequence.
        /// </summary>
        Task<IEnumerable<FloorMapItemStatus>> GetDevicesStatuses(
                     IEnumerable<FloorMapItemStatusRequest> requests, CancellationToken token = default);
        /// <summary>
        /// Returns the detailed type, while GetList returns the plainer FloorMap items.
        /// </summary>
        Task<FloorMapDetailed> Get(int ID, CancellationToken token = default);
        Task<IEnumerable<FloorMap>> GetList(CancellationToken token = default);
        Task<FloorMapDetailed> Add(FloorMapDetailed map, CancellationToken token = default);
        Task<FloorMapDetailed> Update(FloorMapDetailed map, CancellationToken token = default);
        Task Delete(int ID, CancellationToken token = default);
    }

}
