/*
 * Carries one card of a cardholder as returned by a card search. It holds the card's slot number,
 * the encoded and printed numbers, the facility code, its active state and its validity dates.
 */
using System;
using GalleLin.Common.AssaAbloy;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardholdersSearchCards
    {
        public Int32 ID { get; set; }
        public Int32 CardholderID { get; set; }
        /// <summary>
        /// CardNumber is a Byte (0–255) and is separate from the 64-bit EncodedCardNumber.
        /// </summary>
        public Byte CardNumber { get; set; }
        public Int64 EncodedCardNumber { get; set; }
        public String PrintedNumber { get; set; }
        public Int16 FacilityCode { get; set; }
        public Boolean Active { get; set; }
        /// <summary>
        /// Null activation or expiration dates mean no date was set.
        /// </summary>
        public DateTime? ActivationDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public Int32? CardFormat { get; set; }
        public Int32? BadgeType { get; set; }
        public Int32? CardClass { get; set; }
        public Int32? PINCode { get; set; }
        public Int32? IssueCode { get; set; }
        public Int32? CardExpirationCount { get; set; }
        /// <summary>
        /// The flag type comes from a vendor-specific Common namespace.
        /// </summary>
        public CardUserFlag AssaAbloyUserFlag { get; set; }
    }
}
