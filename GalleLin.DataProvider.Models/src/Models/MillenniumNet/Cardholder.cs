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
        /// <summary>
        /// Columns and parameters the stored-procedure methods of the data layer read and send.
        /// </summary>
        public string Company { get; set; }
        public int OperatorID { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string Notes { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Position { get; set; }
        public string Street { get; set; }
        public string County { get; set; }
        public string PostalCode { get; set; }
        public string CountryCode { get; set; }
        public DateTime? EditDate { get; set; }
        public bool? IsDeleted { get; set; }
        public string Reference { get; set; }
        public string BuildingName { get; set; }
        public string RoomNumber { get; set; }
        public bool? IsHostUser { get; set; }
        public int LockCount { get; set; }
        public string EmergencyInformation { get; set; }
        public bool? SuppressPartialBlockingAlarms { get; set; }
        public string CCTVVoipID { get; set; }
        public int? CCTVDefaultCamera { get; set; }
        public bool? CCTVOperatorControl { get; set; }
        public string EmailAddress { get; set; }
        public bool? IsALocker { get; set; }
    }
}
