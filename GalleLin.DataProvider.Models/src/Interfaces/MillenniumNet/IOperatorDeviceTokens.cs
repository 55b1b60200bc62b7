using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods needed to handle operator device token
/// </summary>
public interface IOperatorDeviceTokens
{
    /// <summary>
    /// Return collection of available device tokens for given operator
    /// </summary>
    /// <param name="operatorID">Operator identification, null means all</param>
    /// <param name="deviceToken">Device token identification, null means all</param>
    /// <returns>Collection of available device tokens</returns>
    IList<OperatorDeviceToken> OperatorDeviceTokens_GetList(int? operatorID = null, string? deviceToken = null);
    /// <inheritdoc cref="OperatorDeviceTokens_GetList"/>
    /// <returns>TASK</returns>
    Task<IList<OperatorDeviceToken>> OperatorDeviceTokens_GetListAsync(int? operatorID = null, string? deviceToken = null,
        CancellationToken ct = default);


    /// <summary>
    /// Add available device token to given operator
    /// </summary>
    /// <param name="deviceToken">Device token to save</param>
    void OperatorDeviceTokens_Add(OperatorDeviceToken deviceToken);
    /// <inheritdoc cref="OperatorDeviceTokens_Add"/>
    /// <returns>TASK</returns>
    Task OperatorDeviceTokens_AddAsync(OperatorDeviceToken deviceToken, CancellationToken ct = default);


    /// <summary>
    /// Removes device token/tokens based on <paramref name="operatorID"/> and <paramref name="deviceToken"/> values
    /// combination
    /// </summary>
    /// <param name="operatorID">Operator identification, null means all</param>
    /// <param name="deviceToken">Device token identification, null means all</param>
    void OperatorDeviceTokens_Delete(int? operatorID = null, string? deviceToken = null);
    /// <inheritdoc cref="OperatorDeviceTokens_Delete"/>
    /// <returns>TASK</returns>
    Task OperatorDeviceTokens_DeleteAsync(int? operatorID = null, string? deviceToken = null, CancellationToken ct = default);
}
