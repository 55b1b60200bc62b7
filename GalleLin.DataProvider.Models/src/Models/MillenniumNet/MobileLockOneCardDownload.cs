namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Карта для загрузки в замок MobileLockOne
/// </summary>
public class MobileLockOneCardDownload
{
    /// <summary>
    /// Идентификатор карты
    /// </summary>
    public int ID { get; set; }

    /// <summary>
    /// Код карты
    /// </summary>
    public long Card { get; set; }

    /// <summary>
    /// PIN-код
    /// </summary>
    public int PINCode { get; set; }

    /// <summary>
    /// Код предприятия
    /// </summary>
    public int FacilityCode { get; set; }

    /// <summary>
    /// Активная карта
    /// </summary>
    public bool Active { get; set; }

    /// <summary>
    /// Время активации карты
    /// </summary>
    public DateTime Activation { get; set; }

    /// <summary>
    /// Время истечения карты
    /// </summary>
    public DateTime Expiration { get; set; }

    /// <summary>
    /// Дистанционное отпирание
    /// </summary>
    public bool RemoteUnlock { get; set; }
}
