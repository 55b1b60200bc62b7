/*
 * Maps cards, keyed by a controller ID and a Guid address, to cardholders. It offers a lookup, a
 * list per controller, an update and a delete, each with a cancellable Task form. System is
 * imported for Guid.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAssaAbloyCardMap
  {
    /// <summary>
    /// Returns int, not int?, so a missing mapping cannot surface as null and must be reported by a
    /// value or an exception.
    /// </summary>
    int AssaAbloyCardMap_GetCardholderID(int ControllerID, Guid Address);
    IList<AssaAbloyCardMap> AssaAbloyCardMap_GetList(int ControllerID);
    void AssaAbloyCardMap_Update(AssaAbloyCardMap map);
    /// <summary>
    /// Address is Guid? here, while the lookup needs a non-null Guid, so delete accepts a null
    /// address.
    /// </summary>
    void AssaAbloyCardMap_Delete(int ControllerID, Guid? Address);

    Task<int> AssaAbloyCardMap_GetCardholderIDAsync(int ControllerID, Guid Address, System.Threading.CancellationToken ct = default);
    Task<IList<AssaAbloyCardMap>> AssaAbloyCardMap_GetListAsync(int ControllerID, System.Threading.CancellationToken ct = default);
    Task AssaAbloyCardMap_UpdateAsync(AssaAbloyCardMap map, System.Threading.CancellationToken ct = default);
    Task AssaAbloyCardMap_DeleteAsync(int ControllerID, Guid? Address, System.Threading.CancellationToken ct = default);
  }
}
