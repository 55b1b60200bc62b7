/*
 * Declares list, delete and add operations for scheduled report records, each with a blocking and
 * an Async form. Unlike the report queries, the time bounds here are DateTime? values, not
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IReportsScheduled
{
    /// <summary>
    /// All six filters are optional, so a call with no arguments is a valid call.
    /// </summary>
    IList<ReportScheduled> ReportScheduled_GetList(int? ID = null, DateTime? From = null, DateTime? To = null, int? ReportID = null, int? OperatorID = null, int? ScheduledTaskID = null);
    Task<IList<ReportScheduled>> ReportScheduled_GetListAsync(int? ID = null, DateTime? From = null, DateTime? To = null, int? ReportID = null, int? OperatorID = null, int? ScheduledTaskID = null, CancellationToken ct = default);

    /// <summary>
    /// Both ID and To are optional, so the signature allows a delete call with neither value.
    /// </summary>
    void ReportScheduled_Delete(int? ID = null, DateTime? To = null);
    Task ReportScheduled_DeleteAsync(int? ID = null, DateTime? To = null, CancellationToken ct = default);

    /// <summary>
    /// Returns a ReportScheduled object after adding the one passed in.
    /// </summary>
    ReportScheduled ReportScheduled_Add(ReportScheduled schedule);
    Task<ReportScheduled> ReportScheduled_AddAsync(ReportScheduled schedule, CancellationToken ct = default);
}
