using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Связь входа Mercury с выходом
/// </summary>
public class MercuryInputOutputLink
{
    /// <summary>
    /// Идентификатор входа
    /// </summary>
    public int InputID { get; set; }

    /// <summary>
    /// Идентификатор выхода
    /// </summary>
    public int OutputID { get; set; }

    /// <summary>
    /// Признак срабатывания по активации входа
    /// </summary>
    public bool IsActivationTrigger { get; set; }

    /// <summary>
    /// Действие над выходом
    /// </summary>
    public OutputAction Action { get; set; }

    /// <summary>
    /// Имя выхода
    /// </summary>
    public string OutputName { get; set; }
}
