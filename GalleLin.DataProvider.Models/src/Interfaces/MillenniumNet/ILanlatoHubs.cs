/*
 * Covers hub list, add, update and delete, each with a Task form that takes a cancellation token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  /// <summary>
  /// Lanlato hubs; the parameters are named gateway but the type is LanlatoHub.
  /// </summary>
  public interface ILanlatoHubs
  {
    /// <summary>
    /// Parameter names are lower case, id and operatorID. Named arguments are case-sensitive, so
    /// ID: 3 does not compile against this interface.
    /// </summary>
    IList<LanlatoHub> LanlatoHubs_GetList(int? id = null, int? operatorID = null);
    /// <summary>
    /// Returns a LanlatoHub, whereas update and delete return nothing.
    /// </summary>
    LanlatoHub LanlatoHubs_Add(LanlatoHub gateway);
    void LanlatoHubs_Update(LanlatoHub gateway);
    void LanlatoHubs_Delete(int id);

    Task<IList<LanlatoHub>> LanlatoHubs_GetListAsync(int? id = null, int? operatorID = null, System.Threading.CancellationToken ct = default);
    Task<LanlatoHub> LanlatoHubs_AddAsync(LanlatoHub gateway, System.Threading.CancellationToken ct = default);
    Task LanlatoHubs_UpdateAsync(LanlatoHub gateway, System.Threading.CancellationToken ct = default);
    Task LanlatoHubs_DeleteAsync(int id, System.Threading.CancellationToken ct = default);
  }
}
