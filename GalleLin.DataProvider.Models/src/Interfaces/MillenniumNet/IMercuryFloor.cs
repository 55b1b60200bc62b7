using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Read-only contract that lists the floors for one MercuryElevator ID, given as the only
    /// argument.
    /// </summary>
    public interface IMercuryFloor
    {
        #region MercuryFloors_GetList
        /// <summary>
        /// Synchronous version of MercuryFloors_GetListAsync()
        /// </summary>
        /// <param name="ID">MercuryElevator ID to get floors for</param>
        /// <returns></returns>
        IList<MercuryFloor> MercuryFloors_GetList(int ID);

        /// <summary>
        /// Asynchronously Get lists of floors for a selected MercuryElevator ID
        /// </summary>
        /// <param name="ID">MercuryElevator ID to get floors for</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task<IList<MercuryFloor>> MercuryFloors_GetListAsync(int ID, CancellationToken ct = default);
        #endregion
    }
}
