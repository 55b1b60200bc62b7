/*
 * Manages door records: add, a list with three optional filters, update, delete and a name check.
 * It also has a list for access levels that returns ObjectForAccessLevel items rather than doors.
 * Each member has a Task twin with a CancellationToken.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAssaAbloyDoors
  {
    AssaAbloyDoor AssaAbloyDoors_Add(AssaAbloyDoor door);
    void AssaAbloyDoors_Delete(int ID);
    /// <summary>
    /// The three optional filters come in the order ID, OperatorID, ControllerID. Filtering by
    /// controller alone needs ControllerID: as a named argument.
    /// </summary>
    IList<AssaAbloyDoor> AssaAbloyDoors_GetList(int? ID = null, int? OperatorID = null, int? ControllerID = null);
    /// <summary>
    /// Returns ObjectForAccessLevel, not AssaAbloyDoor. It takes an AltTenantID filter that the
    /// plain list read lacks.
    /// </summary>
    IList<ObjectForAccessLevel> AssaAbloyDoors_GetListForAccessLevel(int? OperatorID = null, int? AltTenantID = null);
    void AssaAbloyDoors_Update(AssaAbloyDoor door);
    bool AssaAbloyDoors_ValidateName(string Name, int? ID = null);

    Task<AssaAbloyDoor> AssaAbloyDoors_AddAsync(AssaAbloyDoor door, System.Threading.CancellationToken ct = default);
    Task AssaAbloyDoors_DeleteAsync(int ID, System.Threading.CancellationToken ct = default);
    Task<IList<AssaAbloyDoor>> AssaAbloyDoors_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, System.Threading.CancellationToken ct = default);
    Task<IList<ObjectForAccessLevel>> AssaAbloyDoors_GetListForAccessLevelAsync(int? OperatorID = null, int? AltTenantID = null, System.Threading.CancellationToken ct = default);
    Task AssaAbloyDoors_UpdateAsync(AssaAbloyDoor door, System.Threading.CancellationToken ct = default);
    Task<bool> AssaAbloyDoors_ValidateNameAsync(string Name, int? ID = null, System.Threading.CancellationToken ct = default);
  }
}
