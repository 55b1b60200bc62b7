/*
 * Records pairings of VingID and CardID with a serial number under a controller, with blocking and
 * Task-based forms of listing, add-or-update and delete.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IVingCardsMap
{
	/// <summary>
	/// ControllerID is required, DownloadMode is an Int16 defaulting to 0, and CardID is optional.
	/// </summary>
	IList<VingCardMap> VingCardsMap_GetList(Int32 ControllerID, Int16 DownloadMode = 0, Int32? CardID = null);
	Task<IList<VingCardMap>> VingCardsMap_GetListAsync(Int32 ControllerID, Int16 DownloadMode = 0, Int32? CardID = null, CancellationToken ct = default);

	void VingCardsMap_AddOrUpdate(Int32 ControllerID, Int32 VingID, Int32 CardID, String SerialNo);
	Task VingCardsMap_AddOrUpdateAsync(Int32 ControllerID, Int32 VingID, Int32 CardID, String SerialNo, CancellationToken ct = default);

	/// <summary>
	/// Deletion takes ControllerID plus VingCardID, not CardID.
	/// </summary>
	void VingCardsMap_Delete(Int32 ControllerID, Int32 VingCardID);
	Task VingCardsMap_DeleteAsync(Int32 ControllerID, Int32 VingCardID, CancellationToken ct = default);
}
