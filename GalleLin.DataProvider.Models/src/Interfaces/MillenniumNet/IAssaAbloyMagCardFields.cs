/*
 * Manages mag card field definitions with list, add, update, delete and a name check. Each is
 * paired with a Task form that takes a cancellation token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAssaAbloyMagCardFields
  {
    /// <summary>
    /// Returns an AssaAbloyMagCardField, whereas update and delete return nothing.
    /// </summary>
    AssaAbloyMagCardField AssaAbloyMagCardFields_Add(AssaAbloyMagCardField field);
    void AssaAbloyMagCardFields_Delete(int ID);
    IList<AssaAbloyMagCardField> AssaAbloyMagCardFields_GetList(int? ID = null);
    void AssaAbloyMagCardFields_Update(AssaAbloyMagCardField field);
    /// <summary>
    /// The ID after Name is optional and defaults to null. The Task form puts ct after it, so a
    /// token given without an ID must be named.
    /// </summary>
    bool AssaAbloyMagCardFields_ValidateName(string Name, int? ID = null);

    Task<AssaAbloyMagCardField> AssaAbloyMagCardFields_AddAsync(AssaAbloyMagCardField field, System.Threading.CancellationToken ct = default);
    Task AssaAbloyMagCardFields_DeleteAsync(int ID, System.Threading.CancellationToken ct = default);
    Task<IList<AssaAbloyMagCardField>> AssaAbloyMagCardFields_GetListAsync(int? ID = null, System.Threading.CancellationToken ct = default);
    Task AssaAbloyMagCardFields_UpdateAsync(AssaAbloyMagCardField field, System.Threading.CancellationToken ct = default);
    Task<bool> AssaAbloyMagCardFields_ValidateNameAsync(string Name, int? ID = null, System.Threading.CancellationToken ct = default);
  }
}
