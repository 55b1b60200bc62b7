using System;
using System.Collections.Generic;

namespace GalleLin.Common.HistoricalLog
{
    /// <summary>
    /// One row of the historical (event) log, as HistoricalLogRowParcer reads it from XML.
    /// </summary>
    public class HistoricalLogRow
    {
        public int ID { get; set; }
        public EventStateIDs EventCategoryID { get; set; }
        public int EventID { get; set; }
        public string EventName { get; set; }
        public ObjectType OriginTypeID { get; set; }
        public int OriginID { get; set; }
        public string OriginName { get; set; }
        public ObjectType ObjectTypeID { get; set; }
        public int ObjectID { get; set; }
        public string ObjectName { get; set; }
        public long EncodedCardNumber { get; set; }
        public short FacilityCode { get; set; }
        public string ParentInfo { get; set; }
        public string AdditionalInfo { get; set; }
        public HardwareType HardwareTypeID { get; set; }
        public DateTime DateAdd { get; set; }
        public short EventTimeOffset { get; set; }
        public short ServerTimeOffset { get; set; }
        public int? LocalTimeOffset { get; set; }
        public int AlarmID { get; set; }
        public AlarmState AlarmStateID { get; set; }
        public byte Acknowlegements { get; set; }
        public byte AckCount { get; set; }
        public int CameraID { get; set; }
        public int MgiClipID { get; set; }
        public bool IsAlarm { get; set; }
        public List<int> Tenants { get; set; } = new List<int>();
    }
}
