using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods needed to handle operator level rights
/// </summary>
public interface IOperatorLevelRights
{
    /// <summary>
    /// Add right based on operator level
    /// </summary>
    /// <param name="right">Operator level position to save</param>
    void OperatorLevelRights_Add(OperatorLevelRight right);
    /// <inheritdoc cref="OperatorLevelRights_Add"/>
    /// <returns>TASK</returns>
    Task OperatorLevelRights_AddAsync(OperatorLevelRight right, CancellationToken ct = default);


    /// <summary>
    /// Dry run of the call which returns position in interface
    /// </summary>
    /// <param name="ID">Operator level identification</param>
    /// <returns>Messages associated with given operator level</returns>
    IList<string> OperatorLevelRights_CheckDelete(int ID);
    /// <inheritdoc cref="OperatorLevelRights_CheckDelete"/>
    /// <returns>TASK</returns>
    Task<IList<string>> OperatorLevelRights_CheckDeleteAsync(int ID, CancellationToken ct = default);


    /// <summary>
    /// Get program operations for operator
    /// </summary>
    /// <param name="OperatorLevelID">Operator level position identification</param>
    /// <returns>Collection of available operator level positions</returns>
    IList<OperatorLevelRight> OperatorLevelRights_GetList(int? OperatorLevelID = null);
    /// <inheritdoc cref="OperatorLevelRights_GetList"/>
    /// <returns>TASK</returns>
    Task<IList<OperatorLevelRight>> OperatorLevelRights_GetListAsync(int? OperatorLevelID = null,
        CancellationToken ct = default);


    /// <summary>
    /// Update right based on operator level
    /// </summary>
    /// <param name="right">Operator level position to save</param>
    void OperatorLevelRights_Update(OperatorLevelRight right);
    /// <inheritdoc cref="OperatorLevelRights_Update"/>
    /// <returns>TASK</returns>
    Task OperatorLevelRights_UpdateAsync(OperatorLevelRight right, CancellationToken ct = default);


    /// <summary>
    /// Get Operator Rights
    /// </summary>
    /// <param name="OperatorID">Operator identification</param>
    /// <param name="UIInterfaceID">UI identification</param>
    /// <returns>Rights</returns>
    Rights OperatorLevelRights_Get(int OperatorID, UIInterface UIInterfaceID);
    /// <inheritdoc cref="OperatorLevelRights_Get"/>
    /// <returns>TASK</returns>
    Task<Rights> OperatorLevelRights_GetAsync(int OperatorID, UIInterface UIInterfaceID,
        CancellationToken ct = default);


    /// <summary>
    /// Get Operator rights for MobileCP
    /// </summary>
    /// <param name="OperatorID">Operator identification</param>
    /// <returns>collection of Operator rights, only data</returns>
    IList<OperatorLevelRightMobile> OperatorLevelRights_GetList_Mobile(int OperatorID);
    /// <inheritdoc cref="OperatorLevelRights_GetList_Mobile"/>
    /// <returns>TASK</returns>
    Task<IList<OperatorLevelRightMobile>> OperatorLevelRights_GetList_MobileAsync(int OperatorID, CancellationToken ct = default);
}
