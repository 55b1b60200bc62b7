using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Mercury дверь
/// </summary>
public class MercuryDoor
{
    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public MercuryDoor()
    {
        // An unsaved door starts with ID int.MaxValue rather than 0, and the identity column
        // assigns the stored key. Channel, Sio and Number are bytes, while MercuryDeviceMap stores
        // the same values as short. Values above 255 therefore cannot be carried over. RexID,
        // EgressID, SecondaryShuntRelayID, OutReaderID and AltTenantID are nullable, so null means
        // "not assigned". ContactMonitorID, LockRelayID and InReaderID are plain ints, so every
        // door must have a value for each of them. IsHasRex and IsHasEgress are stored apart from
        // RexID and EgressID, so a flag and its ID can disagree. Code that reads them should check
        // both. The period IDs for disabling Rex and Egress are non-nullable ints, so a value is
        // always stored even when the sensor is unused.
        ID = int.MaxValue;
    }

    /// <summary>
    /// Идентификатор двери
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int ID { get; set; }

    /// <summary>
    /// Имя двери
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
    /// Использование датчика запроса выхода
    /// </summary>
    public bool IsHasRex { get; set; }

    /// <summary>
    /// Идентификатор датчика запроса выхода
    /// </summary>
    public int? RexID { get; set; }

    /// <summary>
    /// Идентификатор периода времени отключения сработки от двери
    /// </summary>
    public int RexDisableTimePeriodID { get; set; }

    /// <summary>
    /// Использование датчика положения двери
    /// </summary>
    public bool IsHasEgress { get; set; }

    /// <summary>
    /// Идентификатор датчика положения двери
    /// </summary>
    public int? EgressID { get; set; }

    /// <summary>
    /// Идентификатор периода времени отключения сработки от двери
    /// </summary>
    public int EgressDisableTimePeriodID { get; set; }

    /// <summary>
    /// Отпирать дверь по запросу на выход
    /// </summary>
    public bool UnlockOnRex { get; set; }

    /// <summary>
    /// Замок после открытия двери запирается автоматически
    /// </summary>
    public bool ReLockAfterOpen { get; set; }

    /// <summary>
    /// Время, на которое будет отперта дверь
    /// </summary>
    public short UnlockTime { get; set; }

    /// <summary>
    /// Минимальное время для открытия двери
    /// </summary>
    public short MinimumUnlockTime { get; set; }

    /// <summary>
    /// Время, на которое будет закорочена магнитоконтактная группа двери
    /// </summary>
    public short ShuntTime { get; set; }

    /// <summary>
    /// Время, на которое будет закорочена кнопка выхода
    /// </summary>
    public short SecondaryShuntTime { get; set; }

    /// <summary>
    /// Идентификатор датчика положения двери
    /// </summary>
    public int ContactMonitorID { get; set; }

    /// <summary>
    /// Идентификатор замка
    /// </summary>
    public int LockRelayID { get; set; }

    /// <summary>
    /// Идентификатор дополнительного реле закорачивания
    /// </summary>
    public int? SecondaryShuntRelayID { get; set; }

    /// <summary>
    /// Идентификатор внутреннего считывателя
    /// </summary>
    public int InReaderID { get; set; }

    /// <summary>
    /// Идентификатор уличного считывателя
    /// </summary>
    public int? OutReaderID { get; set; }

    /// <summary>
    /// Идентификатор времени когда дверь автоматически отпирается
    /// </summary>
    public int AutoUnlockTimePeriodID { get; set; }

    /// <summary>
    /// Отпирание по первому проходу 
    /// </summary>
    public bool FirstManIn { get; set; }

    /// <summary>
    /// Примечания
    /// </summary>
    public string Comment { get; set; }

    /// <summary>
    /// Альтернативная организация
    /// </summary>
    public int? AltTenantID { get; set; }

    /// <summary>
    /// Идентификатор временного интервала, для которого при включении доступа система
    /// переключит дверь в режим свободного прохода
    /// </summary>
    public int ToggleTimePeriodID { get; set; }
    
    /// <summary>
    /// Идентификатор организации
    /// </summary>
    public int TenantID { get; set; }
}
