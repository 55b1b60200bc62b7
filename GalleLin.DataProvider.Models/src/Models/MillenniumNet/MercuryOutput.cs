using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Выход Mercury
/// </summary>
public class MercuryOutput
{
    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public MercuryOutput()
    {
        // An unsaved output starts with ID int.MaxValue rather than 0, and the identity column
        // assigns the real key. PulseDuration is a byte in seconds, so it is capped at 255 s. No
        // unit is declared for RepeatPulseDuration. AutoOnTimePeriodID is a non-nullable int, so a
        // period value is always stored.
        ID = int.MaxValue;
    }

    /// <summary>
    /// Идентификатор выхода
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int ID { get; set; }

    /// <summary>
    /// Имя выхода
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
    /// Идентификатор родительского контроллера
    /// </summary>
    public int ControllerID { get; set; }

    /// <summary>
    /// Признак в линии
    /// </summary>
    public bool OnLine { get; set; }

    /// <summary>
    /// Идентификатор модели интерфейсного модуля
    /// </summary>
    public MRModel MRModelID { get; set; }

    /// <summary>
    /// Канал связи
    /// </summary>
    public byte Channel { get; set; }

    /// <summary>
    /// Сио
    /// </summary>
    public byte Sio { get; set; }

    /// <summary>
    /// Канал подключения
    /// </summary>
    public byte Number { get; set; }

    /// <summary>
    /// Признак указывающий, что выход нормально активный
    /// false - нормально неактивный
    /// true - нормально активный
    /// </summary>
    public bool IsFailSafe { get; set; }

    /// <summary>
    /// Тип срабатывания
    /// </summary>
    public PulseType PulseType { get; set; }

    /// <summary>
    /// Длительность выхода в активном состоянии (В секундах)
    /// </summary>
    public byte PulseDuration { get; set; }

    /// <summary>
    /// Дополнительная длительность выхода в активном состоянии
    /// </summary>
    public byte RepeatPulseDuration { get; set; }

    /// <summary>
    /// Идентификатор таймзоны для включения выхода по расписанию
    /// </summary>
    public int AutoOnTimePeriodID { get; set; }

    /// <summary>
    /// Примечания
    /// </summary>
    public string Comment { get; set; }

    /// <summary>
    /// Идентификатор организации 
    /// </summary>
    public int TenantID { get; set; }
}
