/*
 * Holds an event ID and time, together with a 64-bit message ID and an optional enter time.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    public class LastEventID
    {
        public int ID { get; set; }
        public DateTime EventTime { get; set; }
        /// <summary>
        /// Output parameters of Events_GetID.
        /// </summary>
        public long MessageId { get; set; }
        public DateTime? EnterTime { get; set; }
    }
}
