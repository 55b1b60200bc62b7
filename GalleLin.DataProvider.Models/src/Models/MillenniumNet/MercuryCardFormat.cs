namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Формат карты Mercury
/// </summary>
public class MercuryCardFormat
{
    /// <summary>
    /// Идентификатор
    /// </summary>
    public int ID { get; set; }

    /// <summary>
    /// Код предприятия (CSN)
    /// </summary>
    public short FacilityCode { get; set; }

    /// <summary>
    /// Смещение идентификатора
    /// </summary>
    public byte IDOffset { get; set; }

    /// <summary>
    /// Если равно 1, то: ID = (ID-9500001) * 2 +1
    /// Если равно 0, то: ID = (ID-9500001) * 2
    /// </summary>
    public byte FlagByte { get; set; }

    /// <summary>
    /// Минимальное количество бит для считывания формата 
    /// </summary>
    public byte MinimumBits { get; set; }

    /// <summary>
    /// Максимальное количество бит для считывания формата 
    /// </summary>
    public byte MaximumBits { get; set; }

    /// <summary>
    /// Длина поля проверки на чётность
    /// </summary>
    public byte EvenParityLength { get; set; }

    /// <summary>
    /// Начало поля проверки на чётность
    /// </summary>
    public byte EvenParityStart { get; set; }

    /// <summary>
    /// Длина поля проверки на нечетность
    /// </summary>
    public byte OddParityLength { get; set; }

    /// <summary>
    /// Начало поля проверки на нечетность
    /// </summary>
    public byte OddParityStart { get; set; }

    /// <summary>
    /// Длина <code>Код предприятия</code>
    /// </summary>
    public byte FacilityCodeLength { get; set; }

    /// <summary>
    /// Начало <code>Кода предприятия</code>
    /// </summary>
    public byte FacilityCodeStart { get; set; }

    /// <summary>
    /// Длина <code>Кода карты</code>
    /// </summary>
    public byte CardCodeLength { get; set; }

    /// <summary>
    /// Начало <code>Кода карты</code>
    /// </summary>
    public byte CardCodeStart { get; set; }

    /// <summary>
    /// Длина <code>Кода редакции</code>
    /// </summary>
    public byte IssueCodeLength { get; set; }

    /// <summary>
    /// Начало <code>Кода редакции</code>
    /// </summary>
    public byte IssueCodeStart { get; set; }
}
