namespace GalleLin.ClientCommon.WebServiceModels.Cardholders
{
    /// <summary>
    /// Cardholder as listed
    /// </summary>
    public class CardholderBase : BaseHardwareClass
    {
        /// <summary>
        /// Employee identificator
        /// </summary>
        public string EmployeeID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        /// <summary>
        /// The tenants the cardholder belongs to (the lists filter by them).
        /// </summary>
        public System.Collections.Generic.List<int> Tenants { get; set; }
        /// <summary>
        /// The first-letter group of the name (CardholderFistLetter) the lists narrow by.
        /// </summary>
        public int LetterID { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public new string ToString { get; set; }
    }
}
