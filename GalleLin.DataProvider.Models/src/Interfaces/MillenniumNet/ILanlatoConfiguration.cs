/*
 * The getters take either nothing or a ConfigurationOption from GalleLin.Common.Lanlato, and the
 * savers take the object to store and return nothing. The four Task methods match the four
 * blocking ones, each ending with an optional CancellationToken.
 */
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  /// <summary>
  /// Lanlato configuration, read and saved either as a whole or one option at a time.
  /// </summary>
  public interface ILanlatoConfiguration
  {
    LanlatoConfiguration Lanlato_GetConfiguration();
    void Lanlato_SaveConfiguration(LanlatoConfiguration config);
    /// <summary>
    /// The option type is written out in full because GalleLin.Common.Lanlato is not imported in
    /// this file.
    /// </summary>
    LanlatoConfigurationItem Lanlato_GetConfigurationOption(GalleLin.Common.Lanlato.ConfigurationOption option);
    /// <summary>
    /// Takes only the item, with no separate ConfigurationOption argument, unlike
    /// Lanlato_GetConfigurationOption.
    /// </summary>
    void Lanlato_SaveConfigurationOption(LanlatoConfigurationItem customerOption);

    Task<LanlatoConfiguration> Lanlato_GetConfigurationAsync(System.Threading.CancellationToken ct = default);
    Task Lanlato_SaveConfigurationAsync(LanlatoConfiguration config, System.Threading.CancellationToken ct = default);
    Task<LanlatoConfigurationItem> Lanlato_GetConfigurationOptionAsync(GalleLin.Common.Lanlato.ConfigurationOption option, System.Threading.CancellationToken ct = default);
    Task Lanlato_SaveConfigurationOptionAsync(LanlatoConfigurationItem customerOption, System.Threading.CancellationToken ct = default);
  }
}
