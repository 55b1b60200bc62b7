using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Замок MobileLockOne Net
/// </summary>
public class MobileLockOneLock
{
    /// <summary>
    /// Признак в линии
    /// </summary>
    public bool? OnLine { get; set; } = false;

    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public MobileLockOneLock()
    { }

    /// <summary>
    /// Идентификатор замка
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int ID { get; set; }

    /// <summary>
    /// Имя электронного замка
    /// </summary>
    [MaxLength(150)]
    [Required]
    public string Name { get; set; }

    /// <summary>
    /// Идентификатор организации
    /// </summary>
    public int TenantID { get; set; }

    /// <summary>
    /// Режим одновременного доступа, для альтернативной организации
    /// </summary>
    public int? AltTenantID { get; set; }

    /// <summary>
    /// Дополнительное описание
    /// </summary>
    [MaxLength(150)]
    public string Description { get; set; }

    /// <summary>
    /// Идентификатор замка из отчета NetLock
    /// </summary>
    public string LockNumber { get; set; }

    /// <summary>
    /// MAC-адрес электронного замка
    /// </summary>
    public string MacAddress { get; set; }

    /// <summary>
    /// Наличие шлюза
    /// </summary>
    public bool HasGateway { get; set; }

    /// <summary>
    /// Значение параметра <code>FeatureValue</code> из отчета NetLock
    /// </summary>
    public string FeatureValue { get; set; }

    /// <summary>
    /// Значение параметра <code>LockData</code> из отчета NetLock
    /// </summary>
    public string LockData { get; set; }

    /// <summary>
    /// Смещение часового пояса замка в миллисекундах
    /// </summary>
    public int TimezoneRawOffset { get; set; }
}
