using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Домофон 2N
/// </summary>
public class Intercom2N
{
    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public Intercom2N()
    {
        // An unsaved intercom starts at int.MaxValue rather than 0. The real ID comes from the
        // identity column on insert, so any "is new" check must compare against int.MaxValue.
        // Downloaded below starts at 2000-01-01, so before the first sync every card counts as not
        // yet loaded.
        ID = int.MaxValue;
    }

    /// <summary>
    /// Идентификатор контроллера
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int ID { get; set; }

    /// <summary>
    /// Имя контроллера
    /// </summary>
    [MaxLength(150)]
    [Required]
    public string Name { get; set; }

    /// <summary>
    /// Идентификатор организации
    /// </summary>
    public int TenantID { get; set; }

    /// <summary>
    /// Дополнительное описание
    /// </summary>
    [MaxLength(150)]
    public string Description { get; set; }

    /// <summary>
    /// Признак в линии
    /// </summary>
    public bool Online { get; set; }

    /// <summary>
    /// Использование протокола HTTPS
    /// </summary>
    public bool HttpsProtocol { get; set; }

    /// <summary>
    /// IP-адрес или DNS имя устройства
    /// </summary>
    [MaxLength(150)]
    [Required]
    public string Address { get; set; }

    /// <summary>
    /// Имя пользователя
    /// </summary>
    [MaxLength(50)]
    [Required]
    public string Login { get; set; }

    /// <summary>
    /// Пароль
    /// </summary>
    [MaxLength(50)]
    [Required]
    public string Password { get; set; }
    
    /// <summary>
    /// Идентификатор последнего события, полученного по данному домофону
    /// </summary>
    public long LogID { get; set; }
    
    /// <summary>
    /// Дата/время, до которой карточки домофона считаются загруженными
    /// </summary>
    public DateTime Downloaded { get; set; } = new DateTime(2000, 01, 01);
}
