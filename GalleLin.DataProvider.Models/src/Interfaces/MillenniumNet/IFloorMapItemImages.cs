/*
 * Declares the data-access contract for floor map item images: add, delete, update and two list
 * queries, each offered as a blocking method and a Task-returning twin that takes an optional
 * CancellationToken. Add returns a FloorMapItemImage, while Delete, which takes only an int ID,
 * and Update return nothing.
 */
using GalleLin.DataProvider.Models.MillenniumNet;
namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IFloorMapItemImages
{
	FloorMapItemImage FloorMapItemImages_Add(FloorMapItemImage image);
	Task<FloorMapItemImage> FloorMapItemImages_AddAsync(FloorMapItemImage image, CancellationToken ct = default);

	void FloorMapItemImages_Delete(int ID);
	Task FloorMapItemImages_DeleteAsync(int ID, CancellationToken ct = default);

	/// <summary>
	/// Both filters are nullable and default to null, so a caller can pass either, both or neither.
	/// </summary>
	IList<FloorMapItemImage> FloorMapItemImages_GetList(int? ID = null, int? FloorMapID = null);
	Task<IList<FloorMapItemImage>> FloorMapItemImages_GetListAsync(int? ID = null, int? FloorMapID = null, CancellationToken ct = default);

	void FloorMapItemImages_Update(FloorMapItemImage image);
	Task FloorMapItemImages_UpdateAsync(FloorMapItemImage image, CancellationToken ct = default);

	/// <summary>
	/// GetListFull takes exactly the same optional ID and FloorMapID filters as GetList and returns
	/// the same element type.
	/// </summary>
	IList<FloorMapItemImage> FloorMapItemImages_GetListFull(int? ID = null, int? FloorMapID = null);
	Task<IList<FloorMapItemImage>> FloorMapItemImages_GetListFullAsync(int? ID = null, int? FloorMapID = null,
		CancellationToken ct = default);
}
