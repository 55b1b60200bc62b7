/*
 * A plain data row with settable properties and no logic of its own. The first group carries the
 * typed fields of a log event: IDs typed by the ObjectType, EventStateIDs, HardwareType and
 * AlarmState enums, card data, times, offsets and alarm acknowledgement counts. The second group
 * holds the fields of an imported row, mostly as text.
 */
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
        /// <summary>
        /// Left unset, this holds DateTime.MinValue rather than null, because it is not nullable.
        /// </summary>
        public DateTime DateAdd { get; set; }
        public short EventTimeOffset { get; set; }
        public short ServerTimeOffset { get; set; }
        /// <summary>
        /// Unlike the two short offsets before it, this one is a nullable int, so a row can hold no
        /// value instead of zero.
        /// </summary>
        public int? LocalTimeOffset { get; set; }
        public int AlarmID { get; set; }
        public AlarmState AlarmStateID { get; set; }
        public byte Acknowlegements { get; set; }
        public byte AckCount { get; set; }
        public int CameraID { get; set; }
        public int MgiClipID { get; set; }
        public bool IsAlarm { get; set; }
        /// <summary>
        /// Starts as an empty list, so tenant IDs can be added to a new row without a null check.
        /// The setter can still replace it with null.
        /// </summary>
        public List<int> Tenants { get; set; } = new List<int>();
        /// <summary>
        /// Fields of a log row from another system's file, which MillenniumLogContext.Events_AddFromFile
        /// stores through Events_Add (the text ones as text, the others as typed parameters).
        /// </summary>
        public string Event { get; set; }
        /// <summary>
        /// A single text value, separate from the Tenants ID list above; setting one does not
        /// change the other.
        /// </summary>
        public string Tenant { get; set; }
        public string MilestoneKind { get; set; }
        public int InstanceID { get; set; }
        public string InstanceHost { get; set; }
        public DateTime SampleTime { get; set; }
        public string User { get; set; }
        public string UserHost { get; set; }
        public string Object { get; set; }
        public string ObjectType { get; set; }
        public string Kind { get; set; }
        public string Type { get; set; }
        public string Category { get; set; }
        public string Source { get; set; }
        public string Cluster { get; set; }
        public string InstanceName { get; set; }
        public string ObjectPath { get; set; }
        public string ObjectOperators { get; set; }
        public string AdditionalPropName { get; set; }
        public string AdditionalPropValue { get; set; }
        public string SerialNumber { get; set; }
        public string ObjectDescription { get; set; }
        public string Param { get; set; }
        public int DivisionID { get; set; }
        public string Division { get; set; }
        public string EmployeeID { get; set; }
        public int MinAuthOperatorLevelID { get; set; }
        public string TimeZone { get; set; }
        public string CameraRef { get; set; }
        public int EventPriority { get; set; }
        public int UserID { get; set; }
        public int AdditionalPropObjectID { get; set; }
        public int ZoneID { get; set; }
        public int TimeZoneBias { get; set; }
        public int SampleTimeBias { get; set; }
        public bool CheckImproperTimestamp { get; set; }
        /// <summary>
        /// Nullable, unlike SampleTime, so a row can leave it empty instead of holding
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? PrevEventDateTime { get; set; }
    }
}
