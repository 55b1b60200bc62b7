/*
 * Declares add, delete and list operations for ImageVerificationDoor records, each with a
 * cancellable async version.
 */
using GalleLin.DataProvider.Models.MillenniumNet;
namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IImageVerificationDoors
{
	void ImageVerificationDoors_Add(ImageVerificationDoor door);
	Task ImageVerificationDoors_AddAsync(ImageVerificationDoor door, CancellationToken ct = default);

	/// <summary>
	/// Delete and GetList are keyed by a required OperatorID alone, not by a door ID.
	/// </summary>
	void ImageVerificationDoors_Delete(int OperatorID);
	Task ImageVerificationDoors_DeleteAsync(int OperatorID, CancellationToken ct = default);

	IList<ImageVerificationDoor> ImageVerificationDoors_GetList(int OperatorID);
	Task<IList<ImageVerificationDoor>> ImageVerificationDoors_GetListAsync(int OperatorID, CancellationToken ct = default);
}
