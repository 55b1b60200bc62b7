/*
 * Plain data holder for one active alarm, with settable properties and no behaviour, so any
 * mapping or checking happens in the code that fills it. Several fields use GalleLin.Common enums
 * instead of raw numbers.
 */
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    public class ActiveAlarm
    {
        public int AlarmID { get; set; }
        public int EventID { get; set; }
        public int ObjectID { get; set; }
        public Common.ObjectType ObjectTypeID { get; set; }
        public AlarmState AlarmState { get; set; }
        public int AlarmSettingsID { get; set; }
        public int RoutingLevelID { get; set; }
        public byte AckCount { get; set; }
        public byte Acknowlegements { get; set; }
        public string Comments { get; set; }
        public int? CameraTemplateID { get; set; }
        public short ValueID { get; set; }
        public EventStateIDs StateID { get; set; }
        public HardwareType HardwareTypeID { get; set; }

        /// <summary>
        /// Nullable, so an alarm without a group holds null instead of zero.
        /// </summary>
        public int? GroupID { get; set; }
        public string Tenants { get; set; }
        public int MellaTorClipID { get; set; }
    }
}
