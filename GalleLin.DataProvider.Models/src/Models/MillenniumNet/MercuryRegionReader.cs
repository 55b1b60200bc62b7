namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Таблица соответсвий между зоной с политикой прохода Mercury и считывателем
/// </summary>
public class MercuryRegionReader
{
    /// <summary>
    /// Идентификатор зоны с политикой прохода
    /// </summary>
    public int RegionID { get; set; }

    /// <summary>
    /// Идентификатор считывателя
    /// </summary>
    public int ReaderID { get; set; }

    /// <summary>
    /// Считыватель находится вне зоны
    /// </summary>
    public bool IsOut { get; set; }

    /// <summary>
    /// Имя считывателя
    /// </summary>
    public string ReaderName { get; set; }
}
