using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Базовые настройки Mercury
/// </summary>
public class MercurySetting
{
    /// <summary>
    /// Имя настройки
    /// </summary>
    public MercuryOption Name { get; set; }

    /// <summary>
    /// Значение настройки
    /// </summary>
    public string Value { get; set; }
}
