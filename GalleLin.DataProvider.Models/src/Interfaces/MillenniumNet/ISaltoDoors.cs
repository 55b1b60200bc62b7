/*
 * Declares create, list, update and delete operations for Salto doors in blocking and Async forms.
 * It adds name validation, a listing shaped as ObjectForAccessLevel, and a door group listing.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface ISaltoDoors
{
    /// <summary>
    /// Returns a SaltoDoor after adding the one passed in.
    /// </summary>
    SaltoDoor SaltoDoors_Add(SaltoDoor door);
    Task<SaltoDoor> SaltoDoors_AddAsync(SaltoDoor door, CancellationToken ct = default);

    void SaltoDoors_Delete(int ID);
    Task SaltoDoors_DeleteAsync(int ID, CancellationToken ct = default);

    /// <summary>
    /// Takes three optional filters, including ControllerID.
    /// </summary>
    IList<SaltoDoor> SaltoDoors_GetList(int? ID = null, int? OperatorID = null, int? ControllerID = null);
    Task<IList<SaltoDoor>> SaltoDoors_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, CancellationToken ct = default);

    /// <summary>
    /// Returns ObjectForAccessLevel items, not SaltoDoor. The tenant filter is named AltTenantID.
    /// </summary>
    IList<ObjectForAccessLevel> SaltoDoors_GetListForAccessLevel(int? OperatorID = null, int? AltTenantID = null);
    Task<IList<ObjectForAccessLevel>> SaltoDoors_GetListForAccessLevelAsync(int? OperatorID = null, int? AltTenantID = null, CancellationToken ct = default);

    void SaltoDoors_Update(SaltoDoor door);
    Task SaltoDoors_UpdateAsync(SaltoDoor door, CancellationToken ct = default);

    /// <summary>
    /// Name is required and ID is optional, matching the other _ValidateName methods.
    /// </summary>
    bool SaltoDoors_ValidateName(string Name, int? ID = null);
    Task<bool> SaltoDoors_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);

    /// <summary>
    /// Returns SaltoDoorGroupList items, filtered by optional ID and ControllerID.
    /// </summary>
    IList<SaltoDoorGroupList> SaltoDoors_GetGroupList(int? ID = null, int? ControllerID = null);
    Task<IList<SaltoDoorGroupList>> SaltoDoors_GetGroupListAsync(int? ID = null, int? ControllerID = null, CancellationToken ct = default);
}
