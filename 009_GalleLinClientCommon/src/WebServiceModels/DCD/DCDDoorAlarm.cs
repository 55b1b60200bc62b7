namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// Alarm point of a DCD door
    /// </summary>
    public class DCDDoorAlarm : BaseHardwareOnControllerClass
    {
    }
}
