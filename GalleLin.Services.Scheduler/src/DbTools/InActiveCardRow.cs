namespace GalleLin.Services.Scheduler.DbTools
{
    /// <summary>
    /// One row of the inactive-cards CSV export: the cardholder and, when the row names one, its
    /// card. CsvHelper writes the header from these properties, in this order.
    /// </summary>
    public class InActiveCardRow
    {
        public int ID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmployeeID { get; set; }
        public bool CardholderWillBeDeleted { get; set; }
        public int CardID { get; set; }
        public short CardNumber { get; set; }
        public long EncodedCardNumber { get; set; }
        public short FacilityCode { get; set; }
    }
}
