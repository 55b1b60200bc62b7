using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// 'Лифт'  Mercury
/// </summary>
public class MercuryElevator
{
    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public MercuryElevator()
    {
        // An unsaved elevator starts with ID int.MaxValue instead of 0, and the identity column
        // assigns the real key. OutputPulseTime and InputSelectionTime are bytes, so they only
        // hold 0 to 255.
        ID = int.MaxValue;
    }

    /// <summary>
    /// Идентификатор лифта
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int ID { get; set; }

    /// <summary>
    /// Имя лифта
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
    /// Идентификатор контроллера
    /// </summary>
    public int ControllerID { get; set; }

    /// <summary>
    /// Признак в линии
    /// </summary>
    public bool OnLine { get; set; }

    /// <summary>
    /// Идентификатор считывателя лифта
    /// </summary>
    public int ReaderID { get; set; } 

    /// <summary>
    /// Признак нового лифта (лифт без подтверждения)
    /// </summary>
    public bool NoFeedback { get; set; }

    /// <summary>
    /// Длительность выходного импульса для выбираемого реле управления этажами
    /// </summary>
    public byte OutputPulseTime { get; set; }

    /// <summary>
    /// Примечания
    /// </summary>
    public string Comment { get; set; }

    /// <summary>
    /// A byte, so only 0 to 255 fits. No units are declared here.
    /// </summary>
    public byte InputSelectionTime { get; set; }

    /// <summary>
    /// Идентификатор организации
    /// </summary>
    public int TenantID { get; set; }

}
