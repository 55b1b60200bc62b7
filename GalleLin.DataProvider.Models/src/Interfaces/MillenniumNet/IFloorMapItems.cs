/*
 * Declares add, delete, list and update operations for floor map items, each as a synchronous
 * method paired with an async version that accepts an optional CancellationToken. Add returns a
 * FloorMapItem, and Delete takes only an int ID.
 */
using GalleLin.DataProvider.Models.MillenniumNet;
namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IFloorMapItems
{
	FloorMapItem FloorMapItems_Add(FloorMapItem mapItem);
	Task<FloorMapItem> FloorMapItems_AddAsync(FloorMapItem mapItem, CancellationToken ct = default);

	void FloorMapItems_Delete(int ID);
	Task FloorMapItems_DeleteAsync(int ID, CancellationToken ct = default);

	/// <summary>
	/// The list can be narrowed only by an optional FloorMapID; unlike the other map interfaces
	/// here, there is no ID filter.
	/// </summary>
	IList<FloorMapItem> FloorMapItems_GetList(int? FloorMapID = null);
	Task<IList<FloorMapItem>> FloorMapItems_GetListAsync(int? FloorMapID = null, CancellationToken ct = default);

	void FloorMapItems_Update(FloorMapItem mapItem);
	Task FloorMapItems_UpdateAsync(FloorMapItem mapItem, CancellationToken ct = default);
}
