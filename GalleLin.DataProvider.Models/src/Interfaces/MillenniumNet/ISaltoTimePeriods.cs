/*
 * Declares paired sync and async calls that list and update a time-period map per controller; each
 * async call mirrors its sync twin and adds an optional cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface ISaltoTimePeriods
    {
        IList<SaltoTimePeriod> SaltoTimePeriodsMap_GetList(int ControllerID);

        Task<IList<SaltoTimePeriod>> SaltoTimePeriodsMap_GetListAsync(int ControllerID, CancellationToken ct = default);
        /// <summary>
        /// Takes the controller ID used by the list calls, plus a time period, an ID and a download
        /// timestamp.
        /// </summary>
        void SaltoTimePeriodsMap_Update(int ControllerID, int TimePeriodID, int ID, System.DateTime DateDownload);

        Task SaltoTimePeriodsMap_UpdateAsync(int ControllerID, int TimePeriodID, int ID, System.DateTime DateDownload, CancellationToken ct = default);
    }
}
