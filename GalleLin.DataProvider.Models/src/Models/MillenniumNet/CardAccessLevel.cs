namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Access level given to a card, with an optional activation and expiration time.
    /// </summary>
    public class CardAccessLevel
    {
        public int CardID { get; set; }
        public int AccessLevelID { get; set; }
        public int AccessLevelNameID { get; set; }
        public int TenantID { get; set; }
        public DateTime? ActivationTime { get; set; }
        public DateTime? ExpirationTime { get; set; }
    }
}
