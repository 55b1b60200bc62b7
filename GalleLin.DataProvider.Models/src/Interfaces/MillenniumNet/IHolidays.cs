/*
 * Declares the contract for holidays and their tenant links. The first group of methods covers
 * add, delete, list, update and name validation of Holiday records; the HolidayTenants methods
 * work on holiday and tenant ID pairs and return nothing. Every operation has a synchronous form
 * and a Task form taking an optional CancellationToken.
 */
using GalleLin.DataProvider.Models.MillenniumNet;
namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IHolidays
{
	Holiday Holidays_Add(Holiday holiday);
	Task<Holiday> Holidays_AddAsync(Holiday holiday, CancellationToken ct = default);

	void Holidays_Delete(int ID);
	Task Holidays_DeleteAsync(int ID, CancellationToken ct = default);

	IList<Holiday> Holidays_GetList(int? ID = null, int? OperatorID = null);
	Task<IList<Holiday>> Holidays_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default);

	void Holidays_Update(Holiday holiday);
	Task Holidays_UpdateAsync(Holiday holiday, CancellationToken ct = default);

	/// <summary>
	/// Only the name is required; the optional ID defaults to null, and the result is a bool.
	/// </summary>
	bool Holidays_ValidateName(string Name, int? ID = null);
	Task<bool> Holidays_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);

	/// <summary>
	/// Tenant links are added by passing the two IDs directly, with no model object.
	/// </summary>
	void HolidayTenants_Add(int HolidayID, int TenantID);
	Task HolidayTenants_AddAsync(int HolidayID, int TenantID, CancellationToken ct = default);

	void HolidayTenants_CheckDCDVacation(int HolidayID);
	Task HolidayTenants_CheckDCDVacationAsync(int HolidayID, CancellationToken ct = default);

	/// <summary>
	/// The second argument here is an OperatorID, not a TenantID, so this does not mirror
	/// HolidayTenants_Add.
	/// </summary>
	void HolidayTenants_Delete(int HolidayID, int OperatorID);
	Task HolidayTenants_DeleteAsync(int HolidayID, int OperatorID, CancellationToken ct = default);
}
