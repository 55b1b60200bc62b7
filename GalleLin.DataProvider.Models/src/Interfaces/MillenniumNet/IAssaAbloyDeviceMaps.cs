/*
 * Handles device maps, filtered by controller and by an integer Type. Update and delete both take
 * the whole map object. All three calls have Task forms.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAssaAbloyDeviceMaps
  {
    /// <summary>
    /// Takes the map itself rather than an ID, so the caller needs a map object, such as one from
    /// the list read, in order to delete.
    /// </summary>
    void AssaAbloyDeviceMap_Delete(AssaAbloyDeviceMap map);
    IList<AssaAbloyDeviceMap> AssaAbloyDeviceMap_GetList(int? ControllerID = null, int? Type = null);
    void AssaAbloyDeviceMap_Update(AssaAbloyDeviceMap map);

    Task AssaAbloyDeviceMap_DeleteAsync(AssaAbloyDeviceMap map, System.Threading.CancellationToken ct = default);
    Task<IList<AssaAbloyDeviceMap>> AssaAbloyDeviceMap_GetListAsync(int? ControllerID = null, int? Type = null, System.Threading.CancellationToken ct = default);
    Task AssaAbloyDeviceMap_UpdateAsync(AssaAbloyDeviceMap map, System.Threading.CancellationToken ct = default);
  }
}
