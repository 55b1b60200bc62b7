/*
 * Declares list, add and delete operations on hot command group items, addressed by plain int IDs
 * rather than a model object, each with a cancellable async twin.
 */
using GalleLin.DataProvider.Models.MillenniumNet;
namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IHotCommandGroupItems
{
	/// <summary>
	/// OperatorID is required on every call in this interface; GroupID is optional only when
	/// listing.
	/// </summary>
	IList<HotCommandGroupItem> HotCommandGroupItems_GetList(int OperatorID, int? GroupID = null);

	Task<IList<HotCommandGroupItem>> HotCommandGroupItems_GetListAsync(int OperatorID, int? GroupID = null,
		CancellationToken ct = default);

	void HotCommandGroupItems_Add(int OperatorID, int GroupID, int HotCommandID);
	Task HotCommandGroupItems_AddAsync(int OperatorID, int GroupID, int HotCommandID, CancellationToken ct = default);

	/// <summary>
	/// Delete has no HotCommandID parameter, so it is addressed by operator and group alone.
	/// </summary>
	void HotCommandGroupItems_Delete(int OperatorID, int GroupID);
	Task HotCommandGroupItems_DeleteAsync(int OperatorID, int GroupID, CancellationToken ct = default);
}
