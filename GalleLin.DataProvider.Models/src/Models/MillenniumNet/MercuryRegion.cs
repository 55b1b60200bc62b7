using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Зона с политикой прохода Mercury
/// </summary>
public class MercuryRegion
{
    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public MercuryRegion()
    {
        // An unsaved region starts with ID int.MaxValue instead of 0, and the identity column
        // assigns the key. CardholderOutAfter is in minutes and TwoManSecondCard is in seconds, so
        // mixing the two units shifts a timer 60 times. OccupancyLower, OccupancyUpper and
        // OccupancyMax are stored without any checked ordering. IsSoftAntipassBack and
        // IsTimedSoftAntipassBack are separate flags.
        ID = int.MaxValue;
    }

    /// <summary>
    /// Идентификатор зоны
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int ID { get; set; }

    /// <summary>
    /// Имя зоны
    /// </summary>
    [MaxLength(150)]
    [Required]
    public string Name { get; set; }

    /// <summary>
    /// Дополнительное описание
    /// </summary>
    [MaxLength(150)]
    public string Description { get; set; }

    /// <summary>
    /// Идентификатор организации (дополнительное поле) 
    /// </summary>
    public int TenantID { get; set; }
    

    /// <summary>
    /// Признак зоны "за пределами периметра"
    /// </summary>
    public bool IsDefault { get; set; }

    /// <summary>
    /// Политика прохода (режим работы антипассбэка)
    /// </summary>
    public RegionAccessPolicy PolicyID { get; set; }

    /// <summary>
    /// Признак мягкого антипассбэка
    /// </summary>
    public bool IsSoftAntipassBack { get; set; }

    /// <summary>
    /// Признак мягкого антипассбэка с выходом по времени
    /// </summary>
    public bool IsTimedSoftAntipassBack { get; set; }

    /// <summary>
    /// Время для выхода из зоны (в минутах)
    /// </summary>
    public int CardholderOutAfter { get; set; }

    /// <summary>
    /// Время для контроля второй карты (в секундах)
    /// </summary>
    public int TwoManSecondCard { get; set; }

    /// <summary>
    /// Максимальное количество лиц в зоне
    /// </summary>
    public int OccupancyMax { get; set; }

    /// <summary>
    /// Верхний порог для лиц в зоне
    /// </summary>
    public int OccupancyUpper { get; set; }

    /// <summary>
    /// Нижний порог для лиц в зоне
    /// </summary>
    public int OccupancyLower { get; set; }

    /// <summary>
    /// Генерировать события при достижении верхнего порога заполняемости зоны?
    /// </summary>
    public bool IsUpperEvent { get; set; }

    /// <summary>
    /// Генерировать события при достижении нижнего порога заполняемости зоны?
    /// </summary>
    public bool IsLowerEvent { get; set; }

    /// <summary>
    /// Примечания
    /// </summary>
    public string Comment { get; set; }
}
