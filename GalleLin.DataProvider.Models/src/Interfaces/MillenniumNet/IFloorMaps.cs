/*
 * Declares add, delete, list, update and name-validation operations for floor maps, each with a
 * synchronous form and a Task-based form that takes an optional CancellationToken. Listing filters
 * by an optional ID and an optional OperatorID. Validation returns a bool.
 */
using GalleLin.DataProvider.Models.MillenniumNet;
namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IFloorMaps
{
	FloorMap FloorMaps_Add(FloorMap Map);
	Task<FloorMap> FloorMaps_AddAsync(FloorMap Map, CancellationToken ct = default);

	void FloorMaps_Delete(int ID);
	Task FloorMaps_DeleteAsync(int ID, CancellationToken ct = default);
	IList<FloorMap> FloorMaps_GetList(int? ID = null, int? OperatorID = null);
	Task<IList<FloorMap>> FloorMaps_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default);

	void FloorMaps_Update(FloorMap Map);
	Task FloorMaps_UpdateAsync(FloorMap Map, CancellationToken ct = default);

	/// <summary>
	/// Unlike the other operations, name validation takes a required TenantID along with the name,
	/// plus an optional ID that defaults to null.
	/// </summary>
	bool FloorMaps_ValidateName(string Name, int TenantID, int? ID = null);
	Task<bool> FloorMaps_ValidateNameAsync(string Name, int TenantID, int? ID = null, CancellationToken ct = default);
}
