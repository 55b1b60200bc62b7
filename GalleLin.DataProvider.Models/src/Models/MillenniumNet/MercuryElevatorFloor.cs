using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// One floor row of an elevator. It links a floor number to its control relay, and optionally to a
/// polling input. The names and ControllerID are stored alongside the IDs.
/// </summary>
public class MercuryElevatorFloor
{
    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public MercuryElevatorFloor()
    {
        // An unsaved floor starts at int.MaxValue rather than 0. The identity column assigns the
        // stored key.
        ID = int.MaxValue;
    }

    /// <summary>
    /// Идентификатор
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int ID { get; set; }

    /// <summary>
    /// Идентификатор лифта
    /// </summary>
    public int ElevatorID { get; set; }

    /// <summary>
    /// Идентификатор этажа
    /// </summary>
    public byte Floor { get; set; }

    /// <summary>
    /// Вход опроса этажа
    /// </summary>
    public int? InputID { get; set; }

    /// <summary>
    /// Управляющее реле включения этажа
    /// </summary>
    public int OutputID { get; set; }

    /// <summary>
    /// Наименование вход опроса этажа
    /// </summary>
    public string InputName { get; set; }

    /// <summary>
    /// Наименование управляющего реле включения этажа
    /// </summary>
    public string OutputName { get; set; }

    /// <summary>
    /// Идентификатор контроллера
    /// </summary>
    public int ControllerID { get; set; }


    /// <summary>
    /// Имя лифта
    /// </summary>
    public string ElevatorName { get; set; }

    /// <summary>
    /// Идентификатор организации
    /// </summary>
    public int TenantID { get; set; }

    /// <summary>
    /// Named as it stands. It has no annotations, so no range or uniqueness is enforced here.
    /// </summary>
    public int Idx { get; set; }
}
