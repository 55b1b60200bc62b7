/*
 * Manages reader records with add, list, delete, a name check and two update forms. One update
 * takes a whole reader; the other takes an ID plus an optional address and flag values. System is
 * imported for that Guid address. Task forms mirror each member.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAssaAbloyReaders
  {
    AssaAbloyReader AssaAbloyReaders_Add(AssaAbloyReader reader);
    void AssaAbloyReaders_Delete(int ID);
    IList<AssaAbloyReader> AssaAbloyReaders_GetList(int? ID = null, int? OperatorID = null, int? ControllerID = null);
    void AssaAbloyReaders_Update(AssaAbloyReader reader);
    /// <summary>
    /// This overload takes an ID and three nullable values, each defaulting to null, so named
    /// arguments can pick any subset, as in AssaAbloyReaders_Update(7, Online: true). A call with
    /// only an int resolves here, because the other overload needs a reader.
    /// </summary>
    void AssaAbloyReaders_Update(int ID, Guid? Address = null, bool? Confirmed = null, bool? Online = null);
    bool AssaAbloyReaders_ValidateName(string Name, int? ID = null);

    Task<AssaAbloyReader> AssaAbloyReaders_AddAsync(AssaAbloyReader reader, System.Threading.CancellationToken ct = default);
    Task AssaAbloyReaders_DeleteAsync(int ID, System.Threading.CancellationToken ct = default);
    Task<IList<AssaAbloyReader>> AssaAbloyReaders_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, System.Threading.CancellationToken ct = default);
    Task AssaAbloyReaders_UpdateAsync(AssaAbloyReader reader, System.Threading.CancellationToken ct = default);
    /// <summary>
    /// Matches the blocking overload with ct added last, so a token passed alongside only some of
    /// the values must be named.
    /// </summary>
    Task AssaAbloyReaders_UpdateAsync(int ID, Guid? Address = null, bool? Confirmed = null, bool? Online = null, System.Threading.CancellationToken ct = default);
    Task<bool> AssaAbloyReaders_ValidateNameAsync(string Name, int? ID = null, System.Threading.CancellationToken ct = default);
  }
}
