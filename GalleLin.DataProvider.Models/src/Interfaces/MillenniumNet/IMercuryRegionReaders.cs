using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Contract for region-to-reader membership, which the reader and region lists use to limit
    /// what an operator sees. Delete is keyed by RegionID and removes that region's reader entries.
    /// GetList with a null RegionID returns entries for all regions, narrowed by operator when one
    /// is given. The GetList region sits inside the Delete region, so collapsing Delete in an
    /// editor also hides GetList.
    /// </summary>
    public interface IMercuryRegionReaders
    {
        #region MercuryRegionReaders_Add
        /// <summary>
        /// Synchronous version of MercuryRegionReaders_AddAsync()
        /// </summary>
        /// <param name="Reader">MercuryRegionReader collection to add</param>
        void MercuryRegionReaders_Add(MercuryRegionReader Reader);

        /// <summary>
        /// Asynchronously add item to the RegionReaders
        /// </summary>
        /// <param name="Reader">MercuryRegionReader collection to add</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryRegionReaders_AddAsync(MercuryRegionReader Reader, CancellationToken ct = default);
        #endregion

        #region MercuryRegionReaders_Delete
        /// <summary>
        /// Synchronous version of MercuryRegionReaders_DeleteAsync()
        /// </summary>
        /// <param name="RegionID">Unique RegionReader identifier</param>
        void MercuryRegionReaders_Delete(int RegionID);

        /// <summary>
        /// Asynchronously delete item from the RegionReaders
        /// </summary>
        /// <param name="RegionID">Unique RegionReader identifier</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryRegionReaders_DeleteAsync(int RegionID, CancellationToken ct = default);

        #region MercuryRegionReaders_GetList
        /// <summary>
        /// Synchronous version of MercuryRegionReaders_GetListAsync()
        /// </summary>
        /// <param name="RegionID">ID of the MercuryRegions</param>
        /// <param name="OperatorID">Operator ID for region selection</param>
        /// <returns>List of MercuryRegionReaders</returns>
        IList<MercuryRegionReader> MercuryRegionReaders_GetList(int? RegionID = default, int? OperatorID = default);

        /// <summary>
        /// Asynchronously Get a list of RegionReaders for RegionID and select an empty collection for all regions
        /// </summary>
        /// <param name="RegionID">ID of the MercuryRegions</param>
        /// <param name="OperatorID">Operator ID for region selection</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>List of MercuryRegionReaders</returns>
        Task<IList<MercuryRegionReader>> MercuryRegionReaders_GetListAsync(int? RegionID = default, int? OperatorID = default, CancellationToken ct = default);
        #endregion

        #endregion
    }
}
