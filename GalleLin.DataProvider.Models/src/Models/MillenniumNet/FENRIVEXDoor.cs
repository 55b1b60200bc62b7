using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Door as the FENRIVEX mobile app sees it: what the app may do on it and its temperature
    /// check settings for the way out and (the *In members) the way in.
    /// </summary>
    public class FENRIVEXDoor
    {
        public int ID { get; set; }
        public ObjectType ObjectType { get; set; }
        public int DoorID { get; set; }
        /// <summary>
        /// Raw value of the door's open option (GalleLin.Common OpenDoorOption).
        /// </summary>
        public int OpenOption { get; set; }
        public bool ProcessingMools { get; set; }
        public bool HotCommandEnabled { get; set; }
        public bool CommandEnabled { get; set; }
        public bool AckEnabled { get; set; }
        public bool TempEnabled { get; set; }
        public int TempInterval { get; set; }
        public int TempDelayInSeconds { get; set; }
        public string TempReportEmail { get; set; }
        public bool TempEmergencyOpen { get; set; }
        public bool TempReportEnabled { get; set; }
        public bool TempEnabledIn { get; set; }
        public int TempIntervalIn { get; set; }
        public int TempDelayInSecondsIn { get; set; }
        public string TempReportEmailIn { get; set; }
        public bool TempEmergencyOpenIn { get; set; }
        public bool TempReportEnabledIn { get; set; }
        public bool BasementEnabled { get; set; }
    }
}
