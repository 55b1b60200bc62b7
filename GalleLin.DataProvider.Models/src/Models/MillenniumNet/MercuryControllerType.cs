using System.ComponentModel.DataAnnotations;
using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Тип контроллера Mercury
/// </summary>
public class MercuryControllerType
{
    /// <summary>
    /// Идентификатор
    /// </summary>
    [Key]
    public ControllerType ID { get; set; }

    /// <summary>
    /// Наименование
    /// </summary>
    [MaxLength(150)]
    [Required]
    public string Name { get; set; }

    /// <summary>
    /// Максимальное количество карт, хранимых в памяти контроллера (K)
    /// </summary>
    public int MaxCardsOnController { get; set; }
}
