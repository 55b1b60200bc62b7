/*
 * Declares the contract for groups: add, a delete check, delete, list, update and name validation,
 * each as a blocking call plus a cancellable async twin. Add returns a Group. GalleLin.Common
 * supplies the GlobalHardwareType used to filter lists and validation.
 */
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IGroups
{
	Group Groups_Add(Group group);
	Task<Group> Groups_AddAsync(Group group, CancellationToken ct = default);

	/// <summary>
	/// CheckDelete is a separate call from Delete and returns a list of strings; nothing in these
	/// signatures makes callers run it before Delete.
	/// </summary>
	IList<string> Groups_CheckDelete(int ID);
	Task<IList<string>> Groups_CheckDeleteAsync(int ID, CancellationToken ct = default);

	void Groups_Delete(int ID);
	Task Groups_DeleteAsync(int ID, CancellationToken ct = default);

	/// <summary>
	/// All three filters default to null; GlobalObjectTypeID uses GlobalHardwareType, a different
	/// type from the HardwareType used in IGroupObjects.
	/// </summary>
	IList<Group> Groups_GetList(int? ID = null, GlobalHardwareType? GlobalObjectTypeID = null, int? OperatorID = null);

	Task<IList<Group>> Groups_GetListAsync(int? ID = null, GlobalHardwareType? GlobalObjectTypeID = null,
		int? OperatorID = null, CancellationToken ct = default);

	void Groups_Update(Group group);
	Task Groups_UpdateAsync(Group group, CancellationToken ct = default);

	/// <summary>
	/// Only Name is required; the object type and ID both default to null.
	/// </summary>
	bool Groups_ValidateName(string Name, GlobalHardwareType? GlobalObjectTypeID = null, int? ID = null);

	Task<bool> Groups_ValidateNameAsync(string Name, GlobalHardwareType? GlobalObjectTypeID = null, int? ID = null,
		CancellationToken ct = default);
}
