namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    /// <summary>
    /// Card that reaches a door through more than one access level, with the level and its period.
    /// </summary>
    public class CardsWithOverlappedAccessLevel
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
