/*
 * Holds one card with its cardholder, format, facility code, encoded number, optional PIN, access
 * level and update time.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDCard
    {
        public Int32 CardID { get; set; }
        public Int32 CardholderID { get; set; }
        public Int32 CardFormat { get; set; }
        public Int16 FacilityCode { get; set; }
        public Int64 EncodedCardNumber { get; set; }
        /// <summary>
        /// The PIN is a nullable UInt16 (0–65535). Card classes elsewhere use a non-null Int32, so
        /// converting between them has to handle null and larger values.
        /// </summary>
        public UInt16? Pin { get; set; }
        public Int32 AccessLevelID { get; set; }
        public DateTime DateUpdate { get; set; }
    }
}
