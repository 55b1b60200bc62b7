using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common.MobileLockOne;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods needed to handle configuration options/configurations for Net.MobileLockOne
/// </summary>
public interface IMobileLockOneConfiguration
{
    #region Configurations

    /// <summary>
    /// Return configuration
    /// </summary>
    /// <returns>Net.MobileLockOne configuration</returns>
    MobileLockOneConfiguration MobileLockOne_GetConfiguration();
    /// <inheritdoc cref="MobileLockOne_GetConfiguration" />
    /// <returns>TASK</returns>
    Task<MobileLockOneConfiguration> MobileLockOne_GetConfigurationAsync(CancellationToken ct = default);

    /// <summary>
    /// Save configuration, if does not exist insert, update otherwise
    /// </summary>
    /// <param name="config">Configuration to save</param>
    void MobileLockOne_SaveConfiguration(MobileLockOneConfiguration config);
    /// <inheritdoc cref="MobileLockOne_SaveConfiguration(MobileLockOneConfiguration)" />
    /// <returns>TASK</returns>
    Task MobileLockOne_SaveConfigurationAsync(MobileLockOneConfiguration config, CancellationToken ct = default);

    #endregion

    #region Configuration Options

    /// <summary>
    /// Return configuration option based on its id <see cref="ConfigurationOption"/>
    /// </summary>
    /// <param name="option">Configuration option</param>
    /// <returns>Net.MobileLockOne option or <see langword="null"/></returns>
    MobileLockOneConfigurationItem? MobileLockOne_GetConfigurationOption(ConfigurationOption option);
    /// <inheritdoc cref="MobileLockOne_GetConfigurationOption(ConfigurationOption)" />
    /// <returns>TASK</returns>
    Task<MobileLockOneConfigurationItem?> MobileLockOne_GetConfigurationOptionAsync(ConfigurationOption option,
        CancellationToken ct = default);

    /// <summary>
    /// Save submitted configuration option, if the option does not exists insert, otherwise udpate
    /// </summary>
    /// <param name="customerOption">Configuration option to save</param>
    void MobileLockOne_SaveConfigurationOption(MobileLockOneConfigurationItem customerOption);
    /// <inheritdoc cref="MobileLockOne_SaveConfigurationOption(MobileLockOneConfigurationItem)" />
    /// <returns>TASK</returns>
    Task MobileLockOne_SaveConfigurationOptionAsync(MobileLockOneConfigurationItem customerOption,
        CancellationToken ct = default);

    #endregion
}
