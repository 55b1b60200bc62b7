/*
 * Declares read and write access to encoder records tied to a controller. Each operation comes in
 * a blocking form and a Task-returning form that takes an optional CancellationToken.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IVingCardEncoders
{
	IList<VingCardEncoder> VingCardEncoders_GetList(Int32? ControllerID = null, Int32? ID = null, Int32? OperatorID = null);
	Task<IList<VingCardEncoder>> VingCardEncoders_GetListAsync(Int32? ControllerID = null, Int32? ID = null, Int32? OperatorID = null, CancellationToken ct = default);

	void VingCardEncoders_AddOrUpdate(Int32 ControllerID, String Name, DateTime DateUpdate);
	Task VingCardEncoders_AddOrUpdateAsync(Int32 ControllerID, String Name, DateTime DateUpdate, CancellationToken ct = default);

	/// <summary>
	/// Delete is addressed by the same ControllerID, Name and DateUpdate triple that AddOrUpdate
	/// takes, not by a record ID.
	/// </summary>
	void VingCardEncoders_Delete(Int32 ControllerID, String Name, DateTime DateUpdate);
	Task VingCardEncoders_DeleteAsync(Int32 ControllerID, String Name, DateTime DateUpdate, CancellationToken ct = default);
}
