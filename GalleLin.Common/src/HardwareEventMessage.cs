using System;
using System.Collections.Generic;

namespace GalleLin.Common
{
    /// <summary>
    /// An event raised by a communicator or ExTask about an object (door, reader, cardholder...):
    /// its new state value, where it came from and the text that goes with it.
    /// </summary>
    [Serializable]
    public class HardwareEventMessage : ICloneable
    {
        /// <summary>
        /// How a command the event answers ended.
        /// </summary>
        public enum EventType
        {
            Completed,
            Failed,
            Starting,
        }

        public int CompanyID { get; set; }
        /// <summary>
        /// Set when the message is made, so it can be read before anything else is filled in.
        /// </summary>
        public DateTime Time { get; set; } = DateTime.Now;
        public short TimeOffset { get; set; }
        public int ObjectID { get; set; }
        public ObjectType ObjectTypeID { get; set; }
        public string ObjectName { get; set; }
        public int OriginID { get; set; }
        public ObjectType OriginTypeID { get; set; }
        public string OriginName { get; set; }
        public HardwareType HardwareTypeID { get; set; }
        public BaseEventValue StateValueID { get; set; }
        public string ParentInfo { get; set; }
        public string AdditionalInfo { get; set; }
        /// <summary>
        /// Values for the placeholders of the event text; null when there are none.
        /// </summary>
        public string[] FormatArgs { get; set; }
        /// <summary>
        /// -1 when no card goes with the event.
        /// </summary>
        public long CardNumber { get; set; } = -1;
        public short FacilityCode { get; set; }
        public List<int> Tenants { get; set; } = new List<int>();

        /// <summary>
        /// The copy has its own Tenants list; the state value and FormatArgs are shared.
        /// </summary>
        public HardwareEventMessage Clone()
        {
            var copy = (HardwareEventMessage)MemberwiseClone();
            copy.Tenants = Tenants == null ? null : new List<int>(Tenants);
            return copy;
        }

        object ICloneable.Clone() => Clone();
    }
}
