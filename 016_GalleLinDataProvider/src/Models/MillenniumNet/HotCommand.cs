using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Команда оборудования
/// </summary>
public class HotCommand
{
    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public HotCommand()
    {
        // A new command starts with int.MaxValue as its ID instead of the default 0, so an unsaved
        // record can be told apart from one with ID 0. The stored key comes from the identity
        // column. Code that checks for "not yet saved" has to compare against int.MaxValue, not 0.
        ID = int.MaxValue;
    }

    /// <summary>
    /// Идентификатор
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int ID { get; set; }

    /// <summary>
    /// Имя команды оборудования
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
    /// Идентификатор глобального типа оборудования
    /// </summary>
    public GlobalHardwareType GlobalHardwareTypeID { get; set; }
    
    /// <summary>
    /// Идентификатор типа объекта (например: Дверь(Door), Камера(CameraLPR) или т.д.)
    /// </summary>
    public ObjectType ObjectTypeID { get; set; }

    /// <summary>
    /// Идентификатор объекта
    /// </summary>
    public int ObjectID { get; set; }

    /// <summary>
    /// Идентификатор команды аппаратного обеспечения
    /// </summary>
    public HardwareCommands CommandID { get; set; }
}
