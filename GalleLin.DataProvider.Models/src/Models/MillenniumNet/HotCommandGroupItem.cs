using System.ComponentModel.DataAnnotations;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Членство команды оборудования в группе
/// </summary>
public class HotCommandGroupItem
{
    /// <summary>
    /// Идентификатор группы
    /// </summary>
    public int GroupID { get; set; }
    public int ID { get; set; }

    /// <summary>
    /// Идентификатор команды оборудования
    /// </summary>
    public int HotCommandID { get; set; }

    /// <summary>
    /// Имя команды оборудования
    /// </summary>
    [MaxLength(150)]
    [Required]
    public string HotCommandName { get; set; }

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
