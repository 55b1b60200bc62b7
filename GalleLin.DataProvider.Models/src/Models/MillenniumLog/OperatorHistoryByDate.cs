using System;
using GalleLin.DataProvider.Models;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    /// <summary>
    /// Operator History Report proc's return model
    /// </summary>
    public class OperatorHistoryByDate
    {
        /// <summary>
        /// Event name
        /// </summary>
        public string EventName { get; set; }
        /// <summary>
        /// Origin name
        /// </summary>
        public string OriginName { get; set; }
        /// <summary>
        /// Object name
        /// </summary>
        public string ObjectName { get; set; }
        /// <summary>
        /// Encoded card number
        /// </summary>
        public long? EncodedCardNumber { get; set; }
        /// <summary>
        /// FC
        /// </summary>
        public short? FacilityCode { get; set; }
        /// <summary>
        /// Additional Info
        /// </summary>
        public string AdditionalInfo { get; set; }
        /// <summary>
        /// Date time
        /// </summary>
        public DateTime DateAdd { get; set; }
        /// <summary>
        /// Event timw offset
        /// </summary>
        public short EventTimeOffset { get; set; }

        /// <summary>
        /// Server timw offset
        /// </summary>
        public short ServerTimeOffset { get; set; }
    }
}
