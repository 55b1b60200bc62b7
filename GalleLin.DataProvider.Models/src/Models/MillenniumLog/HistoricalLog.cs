/*
 * Flat data holder for one historical log entry. It merges event fields (category, origin, object,
 * card, hardware, date and offsets) with alarm fields (alarm ID, state, acknowledgement counts,
 * camera) and an IsAlarm flag. No logic lives here.
 */
using System;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    public class HistoricalLog
    {
        public int ID { get; set; }
        public EventStateIDs EventCategoryID { get; set; }
        public short EventID { get; set; }
        public string EventName { get; set; }
        /// <summary>
        /// Origin type and ID are nullable. ObjectTypeID and ObjectID always hold a value and
        /// default to zero when unset.
        /// </summary>
        public Common.ObjectType? OriginTypeID { get; set; }
        public int? OriginID { get; set; }
        public string OriginName { get; set; }
        public Common.ObjectType ObjectTypeID { get; set; }
        public int ObjectID { get; set; }
        public string ObjectName { get; set; }
        public long? EncodedCardNumber { get; set; }
        public short? FacilityCode { get; set; }
        public string ParentInfo { get; set; }
        public string AdditionalInfo { get; set; }
        public HardwareType HardwareTypeID { get; set; }
        public DateTime DateAdd { get; set; }
        public short EventTimeOffset { get; set; }
        public short ServerTimeOffset { get; set; }
        public int AlarmID { get; set; }
        public AlarmState AlarmStateID { get; set; }
        public byte AckCount { get; set; }
        public byte Acknowlegements { get; set; }
        public int CameraID { get; set; }
        public bool IsAlarm { get; set; }
        public string Tenants { get; set; }
        public int MellaTorClipID { get; set; }
    }
}
