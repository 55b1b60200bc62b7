using GalleLin.Common.AssaAbloy;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Card of a cardholder. CardNumber is the card's place among the cardholder's cards; null dates
    /// mean no activation or expiration limit.
    /// </summary>
    public class Card
    {
        public int ID { get; set; }
        public int CardholderID { get; set; }
        public byte CardNumber { get; set; }
        public long EncodedCardNumber { get; set; }
        public string PrintedNumber { get; set; }
        public short FacilityCode { get; set; }
        public int CardFormat { get; set; }
        public bool Active { get; set; }
        public DateTime? ActivationDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public int? BadgeType { get; set; }
        public int? CardClass { get; set; }
        public int? PINCode { get; set; }
        public int? IssueCode { get; set; }
        public CardUserFlag AssaAbloyUserFlag { get; set; }
    }
}
