/*
 * Declares add, delete and list operations for HolidayInHolidayList records under methods prefixed
 * HolidayListContains, each with a cancellable async version.
 */
using GalleLin.DataProvider.Models.MillenniumNet;
namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IHolidayInHolidayLists
{
	void HolidayListContains_Add(HolidayInHolidayList holidayListContain);
	Task HolidayListContains_AddAsync(HolidayInHolidayList holidayListContain, CancellationToken ct = default);

	/// <summary>
	/// Delete is keyed by a HolidayID rather than by a record ID.
	/// </summary>
	void HolidayListContains_Delete(int HolidayID);
	Task HolidayListContains_DeleteAsync(int HolidayID, CancellationToken ct = default);

	IList<HolidayInHolidayList> HolidayListContains_GetList(int? ID = null);
	Task<IList<HolidayInHolidayList>> HolidayListContains_GetListAsync(int? ID = null, CancellationToken ct = default);
}
