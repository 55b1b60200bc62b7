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
}
