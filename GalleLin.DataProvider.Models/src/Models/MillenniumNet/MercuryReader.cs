using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Считыватель Mercury
/// </summary>
public class MercuryReader
{
    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public MercuryReader()
    {
        // An unsaved reader starts with ID int.MaxValue instead of 0, and the identity column
        // assigns the stored key. ReaderTechnologyID and PinTimePeriodID are non-nullable, so
        // every reader carries both. Card formats attach through MercuryReaderCardFormat, where
        // RowNumber is a byte and allows at most 256 rows.
        ID = int.MaxValue;
    }

    /// <summary>
    /// Идентификатор считывателя
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int ID { get; set; }

    /// <summary>
    /// Имя считывателя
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
    /// Идентификатор технологии считывателя
    /// </summary>
    public int ReaderTechnologyID { get; set; }

    /// <summary>
    /// Тип считывателя с клавиатурой
    /// </summary>
    public KeyPadType KeyPadType { get; set; }

    /// <summary>
    /// Параметры к/м
    /// </summary>
    public KeypadSettings KeypadSettings { get; set; }

    /// <summary>
    /// Временной интервал действительности PIN кодов
    /// </summary>
    public int PinTimePeriodID { get; set; }

    /// <summary>
    /// Оффлайн режим работы
    /// </summary>
    public OfflineReaderMode OfflineReaderMode { get; set; }

    /// <summary>
    /// Примечания
    /// </summary>
    public string Comment { get; set; }

    /// <summary>
    /// Идентификатор организации 
    /// </summary>
    public int TenantID { get; set; }
}
