using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common.MobileLockOne;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Шлюз MobileLockOne
/// </summary>
public class MobileLockOneGateway
{
    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public MobileLockOneGateway()
    {
        // An unsaved gateway starts with ID int.MaxValue rather than 0, and the identity column
        // assigns the stored key. MacAddress holds the gateway identifier taken from the NetLock
        // report. Unlike the controller's MAC field, it has no length limit or Required attribute.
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
    /// Идентификатор шлюза из отчета NetLock
    /// </summary>
    public string MacAddress { get; set; }

    /// <summary>
    /// Тип шлюза
    /// </summary>
    [Required]
    public GatewayType Type { get; set; }

    /// <summary>
    /// Идентификатор сети NetLock
    /// </summary>
    public string NetworkName { get; set; }

    /// <summary>
    /// Количество замков подключенных к шлюзу
    /// </summary>
    public int Locks { get; set; }

    /// <summary>
    /// Starts offline. Nothing here sets it true, so it stays false until something outside updates
    /// it.
    /// </summary>
    public bool OnLine { get; set; } = false;

 }
