/*
 * Declares create, read, update and delete access to blocked-visitor records, each in a blocking
 * form and a Task-returning form with an optional CancellationToken.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IVisitorsBlocked
{
	VisitorBlocked VisitorsBlocked_Add(VisitorBlocked visitor);
	Task<VisitorBlocked> VisitorsBlocked_AddAsync(VisitorBlocked visitor, CancellationToken ct = default);

	void VisitorsBlocked_Delete(Int32 ID);
	Task VisitorsBlocked_DeleteAsync(Int32 ID, CancellationToken ct = default);

	/// <summary>
	/// The ID argument is optional, and the result is a list even when an ID is given.
	/// </summary>
	IList<VisitorBlocked> VisitorsBlocked_GetList(Int32? ID = null);
	Task<IList<VisitorBlocked>> VisitorsBlocked_GetListAsync(Int32? ID = null, CancellationToken ct = default);

	void VisitorsBlocked_Update(VisitorBlocked visitor);
	Task VisitorsBlocked_UpdateAsync(VisitorBlocked visitor, CancellationToken ct = default);
}
