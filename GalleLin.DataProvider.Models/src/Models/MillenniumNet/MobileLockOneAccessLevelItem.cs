namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Соответствие уровня доступа системы комплекту 'двери - временные интервалы'
/// для замка MobileLockOne
/// </summary>
public class MobileLockOneAccessLevelItem
{
    /// <summary>
    /// Идентификатор уровня доступа системы
    /// </summary>
    public int AccessLevelID { get; set; }

    /// <summary>
    /// Дата/время активации  уровня доступа
    /// </summary>
    public DateTime? AccessLevelActivationTime { get; set; }

    /// <summary>
    /// Дата/время выключения уровня доступа
    /// </summary>
    public DateTime? AccessLevelExpirationTime { get; set; }

    /// <summary>
    /// Идентификатор временного интервала
    /// </summary>
    public int TimePeriodID { get; set; }
    
    /// <summary>
    /// Идентификатор электронного замка
    /// </summary>
    public int DoorID { get; set; }

    /// <summary>
    /// Идентификатор карты
    /// </summary>
    public int CardID { get; set; }

    /// <summary>
    /// Строковое представление (только для вывода в диагностические сообщения)
    /// </summary>
    public override string ToString()
    {
        // Diagnostic text only, with card, door, access level and period. For example, "C:5, D:12
        // | AL:3, TP:7". The activation and expiration times are left out.
        return $"C:{CardID}, D:{DoorID} | AL:{AccessLevelID}, TP:{TimePeriodID}";
    }
}
