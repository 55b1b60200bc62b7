/*
 * Wide data holder for one log event. Display fields (category and event names, origin, instance,
 * card, date and offsets) come first, followed by a second group of raw identifiers, names and
 * flags. Many identifiers are nullable, so absent values stay null instead of becoming zero. The
 * class itself does no conversion or validation.
 */
using System;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    public class Event
    {
        public int ID { get; set; }
        public EventStateIDs EventCategoryID { get; set; }
        public short EventID { get; set; }
        public string EventCategoryName { get; set; }
        public string EventName { get; set; }
        public int? OriginID { get; set; }
        public string OriginName { get; set; }
        public Common.ObjectType ObjectTypeID { get; set; }
        public int InstanceID { get; set; }
        public string InstanceName { get; set; }
        /// <summary>
        /// Unlike Alarm, EncodedCardNumber and FacilityCode are nullable here, so an event without
        /// a card can hold null instead of 0.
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
        public Common.ObjectType? OriginTypeID { get; set; }
        /// <summary>
        /// Columns and parameters the stored-procedure methods of the data layer read and send.
        /// </summary>
        public int EventTypeID { get; set; }
        public int ObjectID { get; set; }
        /// <summary>
        /// ObjectID always holds a value, while the second to fourth object IDs are nullable and
        /// sit beside ObjectName2 to ObjectName4.
        /// </summary>
        public int? ObjectID2 { get; set; }
        public int? ObjectID3 { get; set; }
        public int? ObjectID4 { get; set; }
        public string ObjectName1 { get; set; }
        public string ObjectName2 { get; set; }
        public string ObjectName3 { get; set; }
        public string ObjectName4 { get; set; }
        public int? EventActionID { get; set; }
        public int? EventClusterID { get; set; }
        public int? AlarmID { get; set; }
        public string JSonData { get; set; }
        public int CardholderID { get; set; }
        public DateTime? PartitionDate { get; set; }
        /// <summary>
        /// PartitionDate is nullable but Date is not, so an unset Date reads as DateTime.MinValue.
        /// </summary>
        public DateTime Date { get; set; }
        public long? TransactionID { get; set; }
        public bool IsOutbound { get; set; }
        public bool SendAndForget { get; set; }
        public DateTime TimeTag { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int TenantID { get; set; }
        public int CategoryID { get; set; }
        public int EventRelationID { get; set; }
        public int EventGroupID { get; set; }
        public int PartitionID { get; set; }
    }
}
