using System;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    /// <summary>
    /// Live event row combining IDs with their resolved names.
    /// </summary>
    public class Event
    {
        public int ID { get; set; }
        public EventStateIDs EventCategoryID { get; set; }
        public short EventID { get; set; }
        public string EventCategoryName { get; set; }
        public string EventName { get; set; }
        /// <summary>
        /// OriginID and OriginTypeID are nullable here but non-nullable in Alarm, so copying
        /// between them needs a value for null.
        /// </summary>
        public int? OriginID { get; set; }
        public string OriginName { get; set; }
        public ObjectType ObjectTypeID { get; set; }
        public int InstanceID { get; set; }
        public string InstanceName { get; set; }
        /// <summary>
        /// The card fields are nullable here but non-nullable in Alarm.
        /// </summary>
        public long? EncodedCardNumber { get; set; }
        public short? FacilityCode { get; set; }
        public string ParentInfo { get; set; }
        public string AdditionalInfo { get; set; }
        public HardwareType HardwareTypeID { get; set; }
        public DateTime EventDate { get; set; }
        public short EventTimeOffset { get; set; }
        public short ServerTimeOffset { get; set; }
        public string Tenants { get; set; }
        public ObjectType? OriginTypeID { get; set; }
    }
}
