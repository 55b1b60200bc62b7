using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Контроллер Mercury
/// </summary>
public class MercuryController
{
    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public MercuryController()
    {
        // An unsaved controller starts with ID int.MaxValue instead of 0. The identity column
        // assigns the stored key. Address is limited to 0 through 7 by the Range attribute, so a
        // value of 8 fails validation even though the byte type allows it. ControllerToHost
        // records which side opens the connection.
        ID = int.MaxValue;
    }

    /// <summary>
    /// Идентификатор контроллера
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int ID { get; set; }

    /// <summary>
    /// Имя устройства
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
    /// Идентификатор организации
    /// </summary>
    public int TenantID { get; set; }

    /// <summary>
    /// Признак в линии
    /// </summary>
    public bool OnLine { get; set; }

    /// <summary>
    /// Идентификатор типа контроллера Mercury
    /// </summary>
    public ControllerType TypeID { get; set; }

    /// <summary>
    /// Шинный адрес
    /// </summary>
    [Range(0, 7)]
    public byte Address { get; set; }

    /// <summary>
    /// Признак валидации по времени
    /// </summary>
    public bool EnableCardTimeExpiration { get; set; }

    /// <summary>
    /// Локальный часовой пояс
    /// </summary>
    [MaxLength(50)]
    [Required]
    public string TimeZoneID { get; set; }

    /// <summary>
    /// Переход на летнее время
    /// </summary>
    public bool DayLightSavingEnabled { get; set; }

    /// <summary>
    /// Имя пользователя
    /// </summary>
    [MaxLength(50)]
    public string UserName { get; set; }

    /// <summary>
    /// Пароль
    /// </summary>
    [MaxLength(50)]
    public string Password { get; set; }

    /// <summary>
    /// На связь выходит контроллер
    /// </summary>
    public bool ControllerToHost { get; set; }

    /// <summary>
    /// IP
    /// </summary>
    [MaxLength(150)]
    [Required]
    public string IPAddress { get; set; }

    /// <summary>
    /// Порт подключения к контроллеру
    /// </summary>
    public short IPPort { get; set; }

    /// <summary>
    /// MAC-адрес
    /// </summary>
    [MaxLength(17)]
    [Required]
    public string MacAddress { get; set; }

    /// <summary>
    /// Комментарии
    /// </summary>
    public string Comment { get; set; }
}
