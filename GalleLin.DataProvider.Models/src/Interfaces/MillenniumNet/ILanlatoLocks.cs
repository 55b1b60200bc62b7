/*
 * Covers lock list, add, update and delete, plus a list for access levels that is filtered only by
 * operator. Each has a Task twin with a cancellation token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface ILanlatoLocks
  {
    IList<LanlatoLock> LanlatoLocks_GetList(int? id = null, int? operatorID = null);
    LanlatoLock LanlatoLocks_Add(LanlatoLock @lock);
    void LanlatoLocks_Update(LanlatoLock @lock);
    void LanlatoLocks_Delete(int id);
    /// <summary>
    /// Returns LanlatoLock items, with operatorID as its only optional filter.
    /// </summary>
    IList<LanlatoLock> LanlatoLocks_GetListForAccessLevel(int? operatorID = null);

    Task<IList<LanlatoLock>> LanlatoLocks_GetListAsync(int? id = null, int? operatorID = null, System.Threading.CancellationToken ct = default);
    Task<LanlatoLock> LanlatoLocks_AddAsync(LanlatoLock @lock, System.Threading.CancellationToken ct = default);
    Task LanlatoLocks_UpdateAsync(LanlatoLock @lock, System.Threading.CancellationToken ct = default);
    Task LanlatoLocks_DeleteAsync(int id, System.Threading.CancellationToken ct = default);
    Task<IList<LanlatoLock>> LanlatoLocks_GetListForAccessLevelAsync(int? operatorID = null, System.Threading.CancellationToken ct = default);
  }
}
