using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Связь входа Mercury с выходом
/// </summary>
public class MercuryInputOutputLink
{
    /// <summary>
    /// Идентификатор входа
    /// </summary>
    public int InputID { get; set; }

    /// <summary>
    /// Идентификатор выхода
    /// </summary>
    public int OutputID { get; set; }

    /// <summary>
    /// Признак срабатывания по активации входа
    /// </summary>
    public bool IsActivationTrigger { get; set; }

    /// <summary>
    /// Действие над выходом
    /// </summary>
    public OutputAction Action { get; set; }

    /// <summary>
    /// Имя выхода
    /// </summary>
    public string OutputName { get; set; }
    /// <summary>
    /// Columns and parameters the stored-procedure methods of the data layer read and send.
    /// </summary>
    public int ID { get; set; }
    public int ControllerID { get; set; }
    public int? SourceObjectID { get; set; }
    public int DestinationObjectID { get; set; }
    public bool? OutputState { get; set; }
    public int InputActionID { get; set; }
    public byte? DoorModeMask { get; set; }
    public int? TimePeriodOrTaskID { get; set; }
    public int? OutputActionID { get; set; }
    public int? OutputDeviceTypeID { get; set; }
    public int? OnTime { get; set; }
    public string SourceObjectName { get; set; }
    public string DestinationObjectName { get; set; }
    public string InputActionName { get; set; }
    public string DoorModeName { get; set; }
    public string OutputActionName { get; set; }
    public int PulseTime { get; set; }
    public int InactiveTime { get; set; }
    public int InputStatus { get; set; }
    public int OutputStatus { get; set; }
}
