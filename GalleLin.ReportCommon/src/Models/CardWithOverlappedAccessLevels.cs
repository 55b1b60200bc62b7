/*
 * Holds one flattened report row that links a cardholder (names, employee ID, encoded card number)
 * to a door, an access level and a time period, each given by ID and name.
 */
namespace GalleLin.ReportCommon.Models
{
    public class CardWithOverlappedAccessLevels
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }

        public string EmployeeID { get; set; }

        public long EncodedCardNumber { get; set; }

        public int DoorID { get; set; }
        public string DoorName { get; set; }

        public int AccessLevelID { get; set; }
        public string AccessLevelName { get; set; }

        public int TimePeriodID { get; set; }
        public string TimePeriodName { get; set; }
    }
}
