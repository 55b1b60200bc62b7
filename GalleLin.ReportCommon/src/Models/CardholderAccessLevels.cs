namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// CardholderAccessLevels
    /// </summary>
    public class CardholderAccessLevels
    {
        /// <summary>
        /// FirstName
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// LastName
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// MiddleName
        /// </summary>
        public string MiddleName { get; set; }

        /// <summary>
        /// EmployeeID
        /// </summary>
        public string EmployeeID { get; set; }

        /// <summary>
        /// EncodedCardNumber
        /// </summary>
        public string EncodedCardNumber { get; set; }

        /// <summary>
        /// EmployeeIDAndCardNumber
        /// </summary>
        public string EmployeeIDAndCardNumber { get => string.Format("{0} {1}", EmployeeID, EncodedCardNumber); }

        /// <summary>
        /// AccessLevelName
        /// </summary>
        public string AccessLevelName { get; set; }

        /// <summary>
        /// AccessLevelValue
        /// </summary>
        public string AccessLevelValue { get; set; }
    }
}
