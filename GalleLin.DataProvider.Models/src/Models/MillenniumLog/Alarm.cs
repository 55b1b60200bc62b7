/*
 * Settable data holder for one alarm together with the event behind it. Alarm state and
 * acknowledgement counts sit beside event identity, origin, instance, card, hardware and time
 * fields. It holds no logic, and its enum-typed properties carry GalleLin.Common codes.
 */
using System;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    public class Alarm
    {
        public int ID { get; set; }
        public int AlarmID { get; set; }
        public AlarmState AlarmState { get; set; }
        public string Comments { get; set; }
        public int CameraID { get; set; }
        /// <summary>
        /// AckCount and AckCountRequired are independent bytes, each limited to 0-255. Nothing here
        /// keeps the count at or below the required number.
        /// </summary>
        public byte AckCount { get; set; }
        public byte AckCountRequired { get; set; }
        public EventStateIDs EventCategoryID { get; set; }
        public short EventID { get; set; }
        public string EventCategoryName { get; set; }
        public string EventName { get; set; }
        public int OriginID { get; set; }
        public string OriginName { get; set; }
        public Common.ObjectType ObjectTypeID { get; set; }
        public int InstanceID { get; set; }
        public string InstanceName { get; set; }
        public long EncodedCardNumber { get; set; }
        public short FacilityCode { get; set; }
        public string ParentInfo { get; set; }
        public string AdditionalInfo { get; set; }
        public HardwareType HardwareTypeID { get; set; }
        public DateTime EventDate { get; set; }
        public short EventTimeOffset { get; set; }
        public short ServerTimeOffset { get; set; }

        public int AlarmSettingsID { get; set; }

        public int? GroupID { get; set; }
        public int MellaTorClipID { get; set; }
    }
}
