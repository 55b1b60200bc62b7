namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Cardholder record: the shared cardholder fields plus its ID.
    /// </summary>
    public class Cardholder : CardholderBase
    {
        public int ID { get; set; }
        /// <summary>
        /// Tenant IDs joined with commas, as the client sends them back.
        /// </summary>
        public string Tenants { get; set; }
    }
}
