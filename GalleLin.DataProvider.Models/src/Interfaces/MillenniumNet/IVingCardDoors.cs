/*
 * Declares data access for door records: adding, deleting, filtered listing, a listing shaped as
 * ObjectForAccessLevel, updating and a name check. Every operation comes as a blocking method
 * paired with a Task-returning twin that takes an optional CancellationToken.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IVingCardDoors
{
	/// <summary>
	/// Add hands back a VingCardDoor, while Update returns nothing.
	/// </summary>
	VingCardDoor VingCardDoors_Add(VingCardDoor door);
	Task<VingCardDoor> VingCardDoors_AddAsync(VingCardDoor door, CancellationToken ct = default);

	void VingCardDoors_Delete(Int32 ID);
	Task VingCardDoors_DeleteAsync(Int32 ID, CancellationToken ct = default);

	/// <summary>
	/// Every argument is nullable and defaults to null, so a call with no arguments compiles.
	/// VingCardID is a string here, unlike the integer ID.
	/// </summary>
	IList<VingCardDoor> VingCardDoors_GetList(Int32? ID = null, Int32? OperatorID = null, Int32? ControllerID = null, String? VingCardID = null, String? Name = null);
	Task<IList<VingCardDoor>> VingCardDoors_GetListAsync(Int32? ID = null, Int32? OperatorID = null, Int32? ControllerID = null, String? VingCardID = null, String? Name = null, CancellationToken ct = default);

	IList<ObjectForAccessLevel> VingCardDoors_GetListForAccessLevel(Int32? OperatorID = null, Int32? AltTenantID = null);
	Task<IList<ObjectForAccessLevel>> VingCardDoors_GetListForAccessLevelAsync(Int32? OperatorID = null, Int32? AltTenantID = null, CancellationToken ct = default);

	void VingCardDoors_Update(VingCardDoor door);
	Task VingCardDoors_UpdateAsync(VingCardDoor door, CancellationToken ct = default);

	Boolean VingCardDoors_ValidateName(String Name, Int32? ID = null);
	Task<Boolean> VingCardDoors_ValidateNameAsync(String Name, Int32? ID = null, CancellationToken ct = default);
}
