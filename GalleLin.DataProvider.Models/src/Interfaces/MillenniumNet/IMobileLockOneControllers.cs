using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods needed to handle controllers for Net.MobileLockOne
/// </summary>
public interface IMobileLockOneControllers
{
    /// <summary>
    /// Return collection of available controllers
    /// </summary>
    /// <param name="id">Controller identification</param>
    /// <param name="operatorID">Operator identification</param>
    /// <returns>Collection of available controllers</returns>
    IList<MobileLockOneController> MobileLockOneControllers_GetList(int? id = null, int? operatorID = null);
    /// <inheritdoc cref="MobileLockOneControllers_GetList"/>
    /// <returns>TASK</returns>
    Task<IList<MobileLockOneController>> MobileLockOneControllers_GetListAsync(int? id = null,
        int? operatorID = null, CancellationToken ct = default);

}
