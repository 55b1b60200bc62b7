using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods needed to handle event log filters
/// </summary>
public interface IOperatorEventFilter
{
    /// <summary>
    /// Add submitted filter, if the name already exists method returns null
    /// </summary>
    /// <param name="filter">Event log filter to save</param>
    /// <returns>Saved filter or <see langword="null"/> if a error ocured</returns>
    OperatorEventFilter? OperatorEventFilter_Add(OperatorEventFilter filter);
    /// <inheritdoc cref="OperatorEventFilter_Add(OperatorEventFilter)"/>
    /// <returns>TASK</returns>
    Task<OperatorEventFilter?> OperatorEventFilter_AddAsync(OperatorEventFilter filter, CancellationToken ct = default);


    /// <summary>
    /// Delete filter based on its ID
    /// </summary>
    /// <param name="ID">Filter identification</param>
    void OperatorEventFilter_Delete(int ID);
    /// <inheritdoc cref="OperatorEventFilter_Delete"/>
    /// <returns>TASK</returns>
    Task OperatorEventFilter_DeleteAsync(int ID, CancellationToken ct = default);


    /// <summary>
    /// Previous delete action but perform a dry run only
    /// </summary>
    /// <param name="ID">Filter identification</param>
    /// <returns>Usages of deleted filter</returns>
    IList<string> OperatorEventFilter_CheckDelete(int ID);
    /// <inheritdoc cref="OperatorEventFilter_CheckDelete"/>
    /// <returns>TASK</returns>
    Task<IList<string>> OperatorEventFilter_CheckDeleteAsync(int ID, CancellationToken ct = default);


    /// <summary>
    /// Get filters
    /// </summary>
    /// <param name="ID">Filter identification</param>
    /// <returns>Collection of filters</returns>
    IList<OperatorEventFilter> OperatorEventFilter_GetList(int? ID = null);
    /// <inheritdoc cref="OperatorEventFilter_GetList"/>
    /// <returns>TASK</returns>
    Task<IList<OperatorEventFilter>> OperatorEventFilter_GetListAsync(int? ID = null, CancellationToken ct = default);


    /// <summary>
    /// Update submitted filter
    /// </summary>
    /// <param name="filter">Event log filter to save</param>
    void OperatorEventFilter_Update(OperatorEventFilter filter);
    /// <inheritdoc cref="OperatorEventFilter_Update(OperatorEventFilter)"/>
    /// <returns>TASK</returns>
    Task OperatorEventFilter_UpdateAsync(OperatorEventFilter filter, CancellationToken ct = default);


    /// <summary>
    /// Validate that filter name is not already used
    /// </summary>
    /// <param name="Name">Filter name to validate</param>
    /// <param name="ID">Filter identification</param>
    /// <returns><see langword="True"/> if name is valid, otherwise <see langword="false"/></returns>
    bool OperatorEventFilter_ValidateName(string Name, int? ID = null);
    /// <inheritdoc cref="OperatorEventFilter_ValidateName"/>
    /// <returns>TASK</returns>
    Task<bool> OperatorEventFilter_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);
}
