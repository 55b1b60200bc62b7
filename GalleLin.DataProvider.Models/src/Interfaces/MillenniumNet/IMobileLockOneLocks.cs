using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods needed to handle locks for Net.MobileLockOne
/// </summary>
public interface IMobileLockOneLocks
{
    /// <summary>
    /// Return collection of available locks
    /// </summary>
    /// <param name="id">Lock identification</param>
    /// <param name="operatorID">Operator identification</param>
    /// <returns>Collection of available locks</returns>
    IList<MobileLockOneLock> MobileLockOneLocks_GetList(int? id = null, int? operatorID = null);
    /// <inheritdoc cref="MobileLockOneLocks_GetList"/>
    /// <returns>TASK</returns>
    Task<IList<MobileLockOneLock>> MobileLockOneLocks_GetListAsync(int? id = null,
        int? operatorID = null, CancellationToken ct = default);


    /// <summary>
    /// Insert new lock
    /// </summary>
    /// <param name="lock">Lock to save</param>
    MobileLockOneLock MobileLockOneLocks_Add(MobileLockOneLock @lock);
    /// <inheritdoc cref="MobileLockOneLocks_Add"/>
    /// <returns>TASK</returns>
    Task<MobileLockOneLock> MobileLockOneLocks_AddAsync(MobileLockOneLock @lock,
        CancellationToken ct = default);


    /// <summary>
    /// Update lock
    /// </summary>
    /// <param name="lock">Lock to save</param>
    void MobileLockOneLocks_Update(MobileLockOneLock @lock);
    /// <inheritdoc cref="MobileLockOneLocks_Update"/>
    /// <returns>TASK</returns>
    Task MobileLockOneLocks_UpdateAsync(MobileLockOneLock @lock, CancellationToken ct = default);


    /// <summary>
    /// Delete lock, send notification to controller
    /// </summary>
    /// <param name="id">Lock identification</param>
    void MobileLockOneLocks_Delete(int id);
    /// <inheritdoc cref="MobileLockOneLocks_Delete"/>
    /// <returns>TASK</returns>
    Task MobileLockOneLocks_DeleteAsync(int id, CancellationToken ct = default);


    /// <summary>
    /// Return collection of available locks for given Access level
    /// </summary>
    /// <param name="operatorID">Operator identification</param>
    /// <returns>Collection of available locks</returns>
    IList<MobileLockOneLock> MobileLockOneLocks_GetListForAccessLevel(int? operatorID = null);
    /// <inheritdoc cref="MobileLockOneLocks_GetListForAccessLevel"/>
    /// <returns>TASK</returns>
    Task<IList<MobileLockOneLock>> MobileLockOneLocks_GetListForAccessLevelAsync(int? operatorID = null,
        CancellationToken ct = default);
}
