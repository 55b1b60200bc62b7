using GalleLin.Common.MobileLockOne;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Параметры конфигурации шлюза MobileLockOne
/// </summary>
public class MobileLockOneConfigurationItem
{
    /// <summary>
    /// Имя параметра
    /// </summary>
    public ConfigurationOption Name { get; set; }

    /// <summary>
    /// Значение параметра
    /// </summary>
    public string Value { get; set; }
}
