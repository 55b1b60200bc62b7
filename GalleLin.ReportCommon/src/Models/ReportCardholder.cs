using System;
using System.Collections.Generic;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Row of the cardholder reports
    /// </summary>
    public class ReportCardholder
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// LastName
        /// </summary>
        public string LastName { get; set; }
        /// <summary>
        /// CardFormat
        /// </summary>
        public string CardFormat { get; set; }
        /// <summary>
        /// CardClass
        /// </summary>
        public string CardClass { get; set; }
        /// <summary>
        /// BadgeType
        /// </summary>
        public string BadgeType { get; set; }
        /// <summary>
        /// Department
        /// </summary>
        public string Department { get; set; }
        /// <summary>
        /// PrimaryLocation
        /// </summary>
        public string PrimaryLocation { get; set; }
        /// <summary>
        /// EmployeeClass
        /// </summary>
        public string EmployeeClass { get; set; }
        /// <summary>
        /// ExpirationDate
        /// </summary>
        public DateTime? ExpirationDate { get; set; }
        /// <summary>
        /// PhotoImage
        /// </summary>
        public string PhotoImage { get; set; }
        /// <summary>
        /// User field values by field name
        /// </summary>
        public Dictionary<string, string?> UserFields { get; set; }
    }
}
