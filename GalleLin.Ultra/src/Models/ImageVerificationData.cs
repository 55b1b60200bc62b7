using System.Windows;
using GalleLin.Common;

namespace GalleLin.Ultra.Models
{
    /// <summary>
    /// What the image verification panel shows for one card event: the cardholder, the card and where and
    /// when it was used.
    /// </summary>
    public class ImageVerificationData
    {
        public int CardholderID { get; set; }
        public long EncodedCardNumber { get; set; }
        public int FacilityCode { get; set; }
        public string ObjectName { get; set; }
        public DateTime TransactionTime { get; set; }
        public string CardStatus { get; set; }
        public string CardFormat { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public List<ImageType> Images { get; } = new();
        public CardholderType CardholderType { get; set; }
        public bool IsLimitReached { get; set; }
        public string VisitorTenantText { get; set; }
        public Visibility VisitorTanantVisibility { get; set; } = Visibility.Collapsed;
    }
}
