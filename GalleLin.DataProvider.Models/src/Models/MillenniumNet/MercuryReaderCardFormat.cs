namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Таблица соответсвий между считывателем Mercury и форматом карты Mercury
/// </summary>
public class MercuryReaderCardFormat
{
    /// <summary>
    /// Идентификатор считывателя
    /// </summary>
    public int ReaderID { get; set; }

    /// <summary>
    /// Идентификатор формата карты
    /// </summary>
    public int CardFormatID { get; set; }

    /// <summary>
    /// Номер строки в таблице считывателя форматов карт
    /// </summary>
    public byte RowNumber { get; set; }
}
