namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    /// <summary>
    /// Row of the cardholders report; the lookups (card format, class, department...) come as names.
    /// </summary>
    public class Cardholder
    {
        public int ID { get; set; }
        public string LastName { get; set; }
        public string CardFormat { get; set; }
        public string CardClass { get; set; }
        public string BadgeType { get; set; }
        public string Department { get; set; }
        public string PrimaryLocation { get; set; }
        public string EmployeeClass { get; set; }
        public DateTime? ExpirationDate { get; set; }
        /// <summary>
        /// Card numbers joined with commas, as rpt_cardholders returns them; CardList holds them split.
        /// </summary>
        public string Cards { get; set; }
        public IEnumerable<string> CardList { get; set; }
    }
}
