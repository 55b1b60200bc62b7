using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Соответствие между устройством системы и устройством Mercury
/// </summary>
public class MercuryDeviceMap
{
    /// <summary>
    /// Идентификатор контроллера
    /// </summary>
    public int ControllerID { get; set; }

    /// <summary>
    /// Идентификатор объекта системы
    /// </summary>
    public int ObjectID { get; set; }

    /// <summary>
    /// Тип объекта системы
    /// </summary>
    public MercuryDeviceType DeviceType { get; set; }

    /// <summary>
    /// Номер в таблице соответствия объектов системы и Mercury
    /// </summary>
    public int DeviceNumber { get; set; }

    /// <summary>
    /// Идентификатор типа SIO
    /// </summary>
    public MRModel MRModelID { get; set; }

    /// <summary>
    /// Логический канал
    /// </summary>
    public short Channel { get; set; }

    /// <summary>
    /// Физический номер SIO
    /// </summary>
    public short Sio { get; set; }

    /// <summary>
    /// Порядковый номер устройства в SIO
    /// </summary>
    public short Number { get; set; }
    /// <summary>
    /// Columns and parameters the stored-procedure methods of the data layer read and send.
    /// </summary>
    public int ID { get; set; }
    public int DevID { get; set; }
    public int? OutputID { get; set; }
    public int? InputID { get; set; }
    public int? ReaderID { get; set; }
    public int? DataID { get; set; }
    public string Name { get; set; }
    public int DeviceOrder { get; set; }
}
