/*
 * Manages schedules with add, list, update, delete, a check before deleting and a name check. Each
 * has a Task counterpart that takes a CancellationToken.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAssaAbloySchedules
  {
    AssaAbloySchedule AssaAbloySchedules_Add(AssaAbloySchedule schedule);
    /// <summary>
    /// Returns IList&lt;string&gt; and is declared apart from AssaAbloySchedules_Delete, which
    /// takes the same ID and returns nothing.
    /// </summary>
    IList<string> AssaAbloySchedules_CheckDelete(int ID);
    void AssaAbloySchedules_Delete(int ID);
    /// <summary>
    /// ID and OperatorID are independent optional filters, both defaulting to null.
    /// </summary>
    IList<AssaAbloySchedule> AssaAbloySchedules_GetList(int? ID = null, int? OperatorID = null);
    void AssaAbloySchedules_Update(AssaAbloySchedule schedule);
    bool AssaAbloySchedules_ValidateName(string Name, int? ID = null);

    Task<AssaAbloySchedule> AssaAbloySchedules_AddAsync(AssaAbloySchedule reader, System.Threading.CancellationToken ct = default);
    Task<IList<string>> AssaAbloySchedules_CheckDeleteAsync(int ID, System.Threading.CancellationToken ct = default);
    Task AssaAbloySchedules_DeleteAsync(int ID, System.Threading.CancellationToken ct = default);
    Task<IList<AssaAbloySchedule>> AssaAbloySchedules_GetListAsync(int? ID = null, int? OperatorID = null, System.Threading.CancellationToken ct = default);
    Task AssaAbloySchedules_UpdateAsync(AssaAbloySchedule schedule, System.Threading.CancellationToken ct = default);
    Task<bool> AssaAbloySchedules_ValidateNameAsync(string Name, int? ID = null, System.Threading.CancellationToken ct = default);
  }
}
