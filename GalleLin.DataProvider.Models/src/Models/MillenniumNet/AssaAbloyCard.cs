namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Card as it is downloaded to an AssaAbloy controller.
    /// </summary>
    public class AssaAbloyCard
    {
        public int ID { get; set; }
        public long Card { get; set; }
        public int Pin { get; set; }
        public int FacilityCode { get; set; }
        public int Issue { get; set; }
        public int CardFormat { get; set; }
        /// <summary>
        /// Raw value of GalleLin.Common.AssaAbloy.CardUserFlag.
        /// </summary>
        public int Flag { get; set; }
        public DateTime Activation { get; set; }
        public DateTime Expiration { get; set; }
    }
}
