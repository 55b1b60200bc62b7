/*
 * Declares add, a delete check, delete, list, update and name validation for hot commands, each
 * with a blocking call and a cancellable async twin. Add returns a HotCommand, and listing filters
 * by optional ID and OperatorID.
 */
using GalleLin.DataProvider.Models.MillenniumNet;
namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IHotCommands
{
	HotCommand HotCommands_Add(HotCommand hotCommand);
	Task<HotCommand> HotCommands_AddAsync(HotCommand hotCommand, CancellationToken ct = default);

	/// <summary>
	/// CheckDelete returns a list of strings and is a separate call from Delete below.
	/// </summary>
	IList<string> HotCommands_CheckDelete(int ID);
	Task<IList<string>> HotCommands_CheckDeleteAsync(int ID, CancellationToken ct = default);

	void HotCommands_Delete(int ID);
	Task HotCommands_DeleteAsync(int ID, CancellationToken ct = default);

	IList<HotCommand> HotCommands_GetList(int? ID = null, int? OperatorID = null);
	Task<IList<HotCommand>> HotCommands_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default);

	void HotCommands_Update(HotCommand hotCommand);
	Task HotCommands_UpdateAsync(HotCommand hotCommand, CancellationToken ct = default);

	bool HotCommands_ValidateName(string Name, int? ID = null);
	Task<bool> HotCommands_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);
}
