using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Mercury Вход
/// </summary>
public class MercuryInput
{
    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public MercuryInput()
    {
        // An unsaved input starts with ID int.MaxValue instead of 0, and the identity column
        // assigns the stored key. EntryDelay is a byte in seconds, so the longest delay is 255
        // seconds, about 4 minutes. IsOpen, IsSupervised and IsLatching are independent flags, and
        // nothing here makes them exclusive.
        ID = int.MaxValue;
    }

    /// <summary>
    /// Идентификатор входа
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int ID { get; set; }

    /// <summary>
    /// Имя входа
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
    /// Признак указывающий, что вход нормально разомкнут
    /// </summary>
    public bool IsOpen { get; set; }

    /// <summary>
    /// Признак указывающий, что вход надо контролировать
    /// </summary>
    public bool IsSupervised { get; set; }

    /// <summary>
    /// Признак указывающий, что вход работает с фиксацией состояния
    /// </summary>
    public bool IsLatching { get; set; }

    /// <summary>
    /// Время в секундах задержки выдачи события входа после обнаружения изменения
    /// </summary>
    public byte EntryDelay { get; set; }

    /// <summary>
    /// Примечания
    /// </summary>
    public string Comment { get; set; }
    
    /// <summary>
    /// Идентификатор организации
    /// </summary>
    public int TenantID { get; set; }
}
