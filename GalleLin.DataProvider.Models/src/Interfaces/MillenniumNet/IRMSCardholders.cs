using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods needed to handle cardholders for RMS
/// </summary>
public interface IRMSCardholders
{
    /// <summary>
    /// Return cardholders with selected <paramref name="EmployeeID"/>
    /// </summary>
    /// <param name="EmployeeID">Employee identification</param>
    /// <returns>Collection of RMS cardholders</returns>
    IList<RMSCardholder> RMS_GetCardholder(string EmployeeID);
    /// <inheritdoc cref="RMS_GetCardholder"/>
    /// <returns>TASK</returns>
    Task<IList<RMSCardholder>> RMS_GetCardholderAsync(string EmployeeID, CancellationToken ct = default);
}
