using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods needed to handle event log filter details
/// </summary>
public interface IOperatorEventFilterDetails
{
    /// <summary>
    /// Add filter detail
    /// </summary>
    /// <param name="detail">Event log filter detail to save</param>
    void OperatorEventFilterDetails_Add(OperatorEventFilterDetail detail);
    /// <inheritdoc cref="OperatorEventFilterDetails_Add"/>
    /// <returns>TASK</returns>
    Task OperatorEventFilterDetails_AddAsync(OperatorEventFilterDetail detail, CancellationToken ct = default);


    /// <summary>
    /// Deletes invalid details, as a start, old supplemental deletion
    /// </summary>
    void OperatorEventFilterDetails_Check();
    /// <inheritdoc cref="OperatorEventFilterDetails_Check"/>
    /// <returns>TASK</returns>
    Task OperatorEventFilterDetails_CheckAsync(CancellationToken ct = default);


    /// <summary>
    /// Delete filter detail
    /// </summary>
    /// <param name="ID">Filter detail identification</param>
    void OperatorEventFilterDetails_Delete(int ID);
    /// <inheritdoc cref="OperatorEventFilterDetails_Delete"/>
    /// <returns>TASK</returns>
    Task OperatorEventFilterDetails_DeleteAsync(int ID, CancellationToken ct = default);


    /// <summary>
    /// Get filter details
    /// </summary>
    /// <param name="OperatorEventFilterID">Filter detail identification</param>
    /// <returns>Collection of filter details</returns>
    IList<OperatorEventFilterDetail> OperatorEventFilterDetails_GetList(
        int? OperatorEventFilterID = null);
    /// <inheritdoc cref="OperatorEventFilterDetails_GetList"/>
    /// <returns>TASK</returns>
    Task<IList<OperatorEventFilterDetail>> OperatorEventFilterDetails_GetListAsync(int? OperatorEventFilterID = null,
        CancellationToken ct = default);
}
