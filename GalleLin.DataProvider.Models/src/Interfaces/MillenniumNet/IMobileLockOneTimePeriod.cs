using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods needed to handle time period for Net.MobileLockOne
/// </summary>
public interface IMobileLockOneTimePeriod
{
    /// <summary>
    /// Return all associated locks with submitted <paramref name="timePeriodID"/>
    /// </summary>
    /// <param name="timePeriodID">Time period identification</param>
    /// <returns>Collection of lock identifications</returns>
    IList<int> MobileLockOneTimePeriod_GetLocks(int timePeriodID);
    /// <inheritdoc cref="MobileLockOneTimePeriod_GetLocks"/>
    /// <returns>TASK</returns>
    Task<IList<int>> MobileLockOneTimePeriod_GetLocksAsync(int timePeriodID, CancellationToken ct = default);

    /// <summary>
    /// Return TimePeriodItems to be send
    /// </summary>
    /// <param name="controllerID">Controller identification filter</param>
    /// <returns>Collection of TimePeriodItems to be send to controller</returns>
    IList<MobileLockOneTimePeriodItem> MobileLockOneTimePeriod_GetToDownload(int controllerID);
    /// <inheritdoc cref="MobileLockOneTimePeriod_GetToDownload"/>
    /// <returns>TASK</returns>
    Task<IList<MobileLockOneTimePeriodItem>> MobileLockOneTimePeriod_GetToDownloadAsync(int controllerID,
        CancellationToken ct = default);
}
