/*
 * Handles controller map entries keyed by an int ID: delete, list and update. Each has a Task form
 * that takes a cancellation token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAssaAbloyControllerMap
  {
    void AssaAbloyControllerMap_Delete(int ID);
    /// <summary>
    /// Full has no default, so every caller must pass true or false.
    /// </summary>
    IList<AssaAbloyControllerMap> AssaAbloyControllerMap_GetList(bool Full);
    /// <summary>
    /// Takes only the ID and no map object.
    /// </summary>
    void AssaAbloyControllerMap_Update(int ID);

    Task AssaAbloyControllerMap_DeleteAsync(int ID, System.Threading.CancellationToken ct = default);
    Task<IList<AssaAbloyControllerMap>> AssaAbloyControllerMap_GetListAsync(bool Full, System.Threading.CancellationToken ct = default);
    Task AssaAbloyControllerMap_UpdateAsync(int ID, System.Threading.CancellationToken ct = default);
  }
}
