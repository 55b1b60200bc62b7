using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods needed to handle operator levels (predefined sets of rights)
/// </summary>
public interface IOperatorLevels
{
    /// <summary>
    /// Add operator level, if the combination of name and tenant already exists method returns null
    /// </summary>
    /// <param name="level">Operator level to save</param>
    /// <returns>Saved operator level or <see langword="null"/> if an error occured</returns>
    OperatorLevel? OperatorLevels_Add(OperatorLevel level);
    /// <inheritdoc cref="OperatorLevels_Add"/>
    /// <returns>TASK</returns>
    Task<OperatorLevel?> OperatorLevels_AddAsync(OperatorLevel level, CancellationToken ct = default);


    /// <summary>
    /// Dry run of the call which returns places where operator level is used
    /// </summary>
    /// <param name="ID">Operator level identification</param>
    /// <returns>Collection of messages which describes where the level is used</returns>
    IList<string> OperatorLevels_CheckDelete(int ID);
    /// <inheritdoc cref="OperatorLevels_CheckDelete"/>
    /// <returns>TASK</returns>
    Task<IList<string>> OperatorLevels_CheckDeleteAsync(int ID, CancellationToken ct = default);


    /// <summary>
    /// Delete operator level based on its ID
    /// </summary>
    /// <param name="ID">Operator level identification</param>
    void OperatorLevels_Delete(int ID);
    /// <inheritdoc cref="OperatorLevels_Delete"/>
    /// <returns>TASK</returns>
    Task OperatorLevels_DeleteAsync(int ID, CancellationToken ct = default);


    /// <summary>
    /// Get operator levels
    /// </summary>
    /// <param name="ID">Operator level identification</param>
    /// <returns>Collection of operator levels</returns>
    IList<OperatorLevel> OperatorLevels_GetList(int? ID = null);
    /// <inheritdoc cref="OperatorLevels_GetList"/>
    /// <returns>TASK</returns>
    Task<IList<OperatorLevel>> OperatorLevels_GetListAsync(int? ID = null, CancellationToken ct = default);


    /// <summary>
    /// Update operator level
    /// </summary>
    /// <param name="level">Operator level to save</param>
    void OperatorLevels_Update(OperatorLevel level);
    /// <inheritdoc cref="OperatorLevels_Update"/>
    /// <returns>TASK</returns>
    Task OperatorLevels_UpdateAsync(OperatorLevel level, CancellationToken ct = default);


    /// <summary>
    /// Validate that name is not already used
    /// </summary>
    /// <param name="Name">OPerator level name</param>
    /// <param name="ID">Operator level identification</param>
    /// <returns><see langword="True"/> if name is valid, otherwise <see langword="false"/></returns>
    bool OperatorLevels_ValidateName(string Name, int? ID = null);
    /// <inheritdoc cref="OperatorLevels_ValidateName"/>
    /// <returns>TASK</returns>
    Task<bool> OperatorLevels_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);
}
