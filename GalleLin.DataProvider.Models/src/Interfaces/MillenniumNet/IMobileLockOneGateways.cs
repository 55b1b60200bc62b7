using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods needed to handle gateways for Net.MobileLockOne
/// </summary>
public interface IMobileLockOneGateways
{
    /// <summary>
    /// Return collection of available gateways
    /// </summary>
    /// <param name="id">Gateway identification</param>
    /// <param name="operatorID">Operator identification</param>
    /// <returns>Collection of available gateways</returns>
    IList<MobileLockOneGateway> MobileLockOneGateways_GetList(int? id = null, int? operatorID = null);
    /// <inheritdoc cref="MobileLockOneGateways_GetList"/>
    /// <returns>TASK</returns>
    Task<IList<MobileLockOneGateway>> MobileLockOneGateways_GetListAsync(int? id = null,
        int? operatorID = null, CancellationToken ct = default);


    /// <summary>
    /// Insert new gateway
    /// </summary>
    /// <param name="gateway">Gateway to save</param>
    MobileLockOneGateway MobileLockOneGateways_Add(MobileLockOneGateway gateway);
    /// <inheritdoc cref="MobileLockOneGateways_Add"/>
    /// <returns>TASK</returns>
    Task<MobileLockOneGateway> MobileLockOneGateways_AddAsync(MobileLockOneGateway gateway,
        CancellationToken ct = default);


    /// <summary>
    /// Update gateway
    /// </summary>
    /// <param name="gateway">Gateway to save</param>
    void MobileLockOneGateways_Update(MobileLockOneGateway gateway);
    /// <inheritdoc cref="MobileLockOneGateways_Update"/>
    /// <returns>TASK</returns>
    Task MobileLockOneGateways_UpdateAsync(MobileLockOneGateway gateway, CancellationToken ct = default);


    /// <summary>
    /// Delete gateway, send notification to controller
    /// </summary>
    /// <param name="id">Gateway identification</param>
    void MobileLockOneGateways_Delete(int id);
    /// <inheritdoc cref="MobileLockOneGateways_Delete"/>
    /// <returns>TASK</returns>
    Task MobileLockOneGateways_DeleteAsync(int id, CancellationToken ct = default);
}
