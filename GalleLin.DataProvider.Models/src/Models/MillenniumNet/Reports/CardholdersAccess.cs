namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    /// <summary>
    /// Row of the cardholders access report: a cardholder's card and one of its access levels.
    /// </summary>
    public class CardholdersAccess
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public string EmployeeID { get; set; }
        public string EncodedCardNumber { get; set; }
        public string AccessLevelName { get; set; }
        public string AccessLevelValue { get; set; }
    }
}
