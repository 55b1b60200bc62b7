using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods needed to handle operator level reports allowed
/// </summary>
public interface IOperatorLevelReportAllowed
{
    /// <summary>
    /// Add available report to given operator level
    /// </summary>
    /// <param name="report">Operator level reports to save</param>
    void OperatorLevelReportAllowed_Add(OperatorLevelReportAllowed report);
    /// <inheritdoc cref="OperatorLevelReportAllowed_Add"/>
    /// <returns>TASK</returns>
    Task OperatorLevelReportAllowed_AddAsync(OperatorLevelReportAllowed report, CancellationToken ct = default);


    /// <summary>
    /// Delete operator level report based on operator level ID
    /// </summary>
    /// <param name="OperatorID">Operator identification</param>
    /// <param name="OperatorLevelID">Oprator level identification</param>
    void OperatorLevelReportAllowed_Delete(int OperatorID, int? OperatorLevelID = null);
    /// <inheritdoc cref="OperatorLevelReportAllowed_Delete"/>
    /// <returns>TASK</returns>
    Task OperatorLevelReportAllowed_DeleteAsync(int OperatorID, int? OperatorLevelID = null, CancellationToken ct = default);

    /// <summary>
    /// Get operator level reports with operator level id filter
    /// </summary>
    /// <param name="OperatorLevel">Operator level identification</param>
    /// <returns>collection of operator level reports</returns>
    IList<OperatorLevelReportAllowed> OperatorLevelReportAllowed_GetList(int? OperatorLevel = null);
    /// <inheritdoc cref="OperatorLevelReportAllowed_GetList"/>
    /// <returns>TASK</returns>
    Task<IList<OperatorLevelReportAllowed>> OperatorLevelReportAllowed_GetListAsync(int? OperatorLevel = null, CancellationToken ct = default);
}
