using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD door
    /// </summary>
    public class DCDDoor : BaseHardwareOnControllerClass
    {
        public byte Address { get; set; }
        public GalleLin.Common.DCD.DoorAlarmMode AlarmMode { get; set; }
        public GalleLin.Common.DCD.DoorAntiPassbackMode AntiPassbackMode { get; set; }
        public int ExitDoor { get; set; }
        public byte ExitDoorMinutes { get; set; }
        public GalleLin.Common.DCD.ReaderType ReaderType { get; set; }
        public GalleLin.Common.DCD.WeigandMode WeigandMode { get; set; }
        public GalleLin.Common.DCD.ABAMode ABAMode { get; set; }
        public int PinOnlyTimePeriod { get; set; }
        public int CardOnlyTimePeriod { get; set; }
        public GalleLin.Common.DCD.FirstRelayMode FirstRelayMode { get; set; }
        public int FirstRelayActivationTimePeriod { get; set; }
        public int SecondRelayActivationTimePeriod { get; set; }
        public bool ToggleMode { get; set; }
        public int? AltTenantID { get; set; }
    }
}
