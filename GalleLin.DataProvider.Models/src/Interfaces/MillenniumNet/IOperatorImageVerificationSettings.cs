using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods needed to handle operators image verification setting, used in TotalValidator
/// </summary>
public interface IOperatorImageVerificationSettings
{
    /// <summary>
    /// Return image verification settings for submitted operator
    /// </summary>
    /// <param name="OperatorID">Operator identification</param>
    /// <returns>Image verification settings</returns>
    OperatorImageVerificationSetting OperatorImageVerificationSettings_GetList(int OperatorID);
    /// <inheritdoc cref="OperatorImageVerificationSettings_GetList"/>
    /// <returns>TASK</returns>
    Task<OperatorImageVerificationSetting> OperatorImageVerificationSettings_GetListAsync(int OperatorID,
        CancellationToken ct = default);


    /// <summary>
    /// Save image verification settings for <paramref name="OperatorID"/> operator
    /// </summary>
    /// <param name="settings">Settings to save</param>
    /// <param name="OperatorID">Operator identification</param>
    void OperatorImageVerificationSettings_Update(OperatorImageVerificationSetting settings, int OperatorID);
    /// <inheritdoc cref="OperatorImageVerificationSettings_Update"/>
    /// <returns>TASK</returns>
    Task OperatorImageVerificationSettings_UpdateAsync(OperatorImageVerificationSetting settings, int OperatorID,
        CancellationToken ct = default);
}
