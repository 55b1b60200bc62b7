namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// One card to download to a Mercury controller with one of its access levels (a card with several
    /// levels comes as several rows).
    /// </summary>
    public class MercuryCardsOnController
    {
        public long EncodedCardNumber { get; set; }
        public int? PINCode { get; set; }
        public int AccessLevel { get; set; }
        public bool Active { get; set; }
        public bool? AdaShunt { get; set; }
        public DateTime? ActivationDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
    }
}
