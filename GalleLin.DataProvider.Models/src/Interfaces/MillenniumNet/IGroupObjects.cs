/*
 * Declares the contract for GroupObject records and two lookups related to them, each with a
 * synchronous and a cancellable async form. Add and Delete take a whole GroupObject rather than an
 * ID and return nothing. GalleLin.Common is imported for the HardwareType and ObjectType types
 * used as parameters.
 */
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IGroupObjects
{
	void GroupObjects_Add(GroupObject groupObject);
	Task GroupObjects_AddAsync(GroupObject groupObject, CancellationToken ct = default);

	void GroupObjects_Delete(GroupObject groupObject);
	Task GroupObjects_DeleteAsync(GroupObject groupObject, CancellationToken ct = default);

	/// <summary>
	/// Both filters default to null; HardwareTypeID is a nullable value type, so it can be left
	/// unset.
	/// </summary>
	IList<GroupObject> GroupObjects_GetList(int? GroupID = null, HardwareType? HardwareTypeID = null);
	Task<IList<GroupObject>> GroupObjects_GetListAsync(int? GroupID = null, HardwareType? HardwareTypeID = null,
		CancellationToken ct = default);

	/// <summary>
	/// The cardholder lookup requires a GroupID and returns GroupObjectCardholder rows instead of
	/// GroupObject.
	/// </summary>
	IList<GroupObjectCardholder> GroupObjects_CardholdersGetList(int GroupID);
	Task<IList<GroupObjectCardholder>> GroupObjects_CardholdersGetListAsync(int GroupID,
		CancellationToken ct = default);

	/// <summary>
	/// Reverse lookup from a single object: ObjectID, ObjectTypeID and HardwareTypeID are all
	/// required and none is nullable.
	/// </summary>
	IList<GroupObjectByObjectID> GroupObjects_GetByObjectID(int ObjectID, ObjectType ObjectTypeID,
		HardwareType HardwareTypeID);

	Task<IList<GroupObjectByObjectID>> GroupObjects_GetByObjectIDAsync(int ObjectID, ObjectType ObjectTypeID,
		HardwareType HardwareTypeID, CancellationToken ct = default);
}
