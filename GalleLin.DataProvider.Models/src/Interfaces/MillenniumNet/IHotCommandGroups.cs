/*
 * Declares add, delete, list, update and name validation for hot command groups, each with a
 * synchronous form and a Task form that takes an optional CancellationToken. Add returns a
 * HotCommandGroup. Listing filters by an optional ID and OperatorID.
 */
using GalleLin.DataProvider.Models.MillenniumNet;
namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IHotCommandGroups
{
	HotCommandGroup HotCommandGroups_Add(HotCommandGroup HotCommandGroup);
	Task<HotCommandGroup> HotCommandGroups_AddAsync(HotCommandGroup HotCommandGroup, CancellationToken ct = default);

	/// <summary>
	/// Delete requires both the group ID and an OperatorID.
	/// </summary>
	void HotCommandGroups_Delete(int ID, int OperatorID);
	Task HotCommandGroups_DeleteAsync(int ID, int OperatorID, CancellationToken ct = default);

	IList<HotCommandGroup> HotCommandGroups_GetList(int? ID = null, int? OperatorID = null);
	Task<IList<HotCommandGroup>> HotCommandGroups_GetListAsync(int? ID = null, int? OperatorID = null,
		CancellationToken ct = default);

	void HotCommandGroups_Update(HotCommandGroup HotCommandGroup);
	Task HotCommandGroups_UpdateAsync(HotCommandGroup HotCommandGroup, CancellationToken ct = default);

	/// <summary>
	/// Name validation takes the OperatorID first, then the name, then an optional ID defaulting to
	/// null.
	/// </summary>
	bool HotCommandGroups_ValidateName(int OperatorID, string Name, int? ID = null);
	Task<bool> HotCommandGroups_ValidateNameAsync(int OperatorID, string Name, int? ID = null,
		CancellationToken ct = default);
}
