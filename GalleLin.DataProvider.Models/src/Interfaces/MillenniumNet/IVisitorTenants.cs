/*
 * Declares storage for pairings of a cardholder ID and a visitor ID, with counters, a bulk clear,
 * listing, deletion, insertion and generation of a visitor ID together with a personal-number
 * string. Each member has a blocking form and a Task-based form that takes an optional
 * CancellationToken.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IVisitorTenants
{
	Int32 VisitorTenant_CountDays(Int32? CardholderID, Int32? VisitorID);
	Task<Int32> VisitorTenant_CountDaysAsync(Int32? CardholderID, Int32? VisitorID, CancellationToken ct = default);

	Int32 VisitorTenant_CountPersons(Int32? CardholderID, Int32? VisitorID);
	Task<Int32> VisitorTenant_CountPersonsAsync(Int32? CardholderID, Int32? VisitorID, CancellationToken ct = default);

	void VisitorTenant_NewYearClear();
	Task VisitorTenant_NewYearClearAsync(CancellationToken ct = default);

	IList<VisitorTenants> VisitorTenants_GetList(Int32? CardholderID = null, Int32? VisitorID = null);
	Task<IList<VisitorTenants>> VisitorTenants_GetListAsync(Int32? CardholderID = null, Int32? VisitorID = null, CancellationToken ct = default);

	/// <summary>
	/// Here both keys are nullable and optional, whereas Add requires both.
	/// </summary>
	void VisitorTenants_Delete(Int32? CardholderID = null, Int32? VisitorID = null);
	Task VisitorTenants_DeleteAsync(Int32? CardholderID = null, Int32? VisitorID = null, CancellationToken ct = default);

	void VisitorTenants_Add(Int32 CardholderID, Int32 VisitorID);
	Task VisitorTenants_AddAsync(Int32 CardholderID, Int32 VisitorID, CancellationToken ct = default);
	(Int64 VisitorID, String VisitorPersonalNumber) VisitorTenant_GenerateID(Boolean? GenerateEmployeeID = false);
	/// <summary>
	/// Like its blocking twin above, returns a named tuple of an Int64 ID and a string number. The
	/// flag is a nullable Boolean defaulting to false.
	/// </summary>
	Task<(Int64 VisitorID, String VisitorPersonalNumber)> VisitorTenant_GenerateIDAsync(Boolean? GenerateEmployeeID = false, CancellationToken ct = default);
}
