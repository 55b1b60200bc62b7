using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD elevator
    /// </summary>
    public class DCDElevator : BaseHardwareOnControllerClass
    {
        public byte Address { get; set; }
        public GalleLin.Common.DCD.ReaderType ReaderType { get; set; }
        public GalleLin.Common.DCD.WeigandMode WeigandMode { get; set; }
        public GalleLin.Common.DCD.ABAMode ABAMode { get; set; }
        public int PinOnlyTimePeriod { get; set; }
        public int CardOnlyTimePeriod { get; set; }
        public bool ToggleMode { get; set; }
    }
}
