/*
 * Data holder for one cardholder access history entry: its date with two time offsets, an optional
 * card number and facility code, the originating device and a status text.
 */
using System;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    public class CardholderAccessHistory
    {
        public int ID { get; set; }
        public DateTime EventDate { get; set; }
        public short EventTimeOffset { get; set; }
        public short ServerTimeOffset { get; set; }
        public long? EncodedCardNumber { get; set; }
        public short? FacilityCode { get; set; }
        public int OriginID { get; set; }
        public string DeviceName { get; set; }
        public string Tenants { get; set; }
        public string Status { get; set; }
        public Common.ObjectType OriginTypeID { get; set; }
    }
}
