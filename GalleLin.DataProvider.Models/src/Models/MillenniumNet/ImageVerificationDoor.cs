using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Дверь - имеет отношение к фоторегистрации
/// </summary>
public class ImageVerificationDoor
{
    /// <summary>
    /// Идентификатор оператора
    /// </summary>
    public int OperatorID { get; set; }

    /// <summary>
    /// Идентификатор двери
    /// </summary>
    public int DoorID { get; set; }
    public int ObjectID { get; set; }

    /// <summary>
    /// Идентификатор типа оборудования
    /// </summary>
    public HardwareType HardwareTypeID { get; set; }
    /// <summary>
    /// Columns and parameters the stored-procedure methods of the data layer read and send.
    /// </summary>
    public int ReaderId { get; set; }
}
