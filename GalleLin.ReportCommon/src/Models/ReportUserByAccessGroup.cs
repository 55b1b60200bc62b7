/*
 * Holds one row of cardholders by access group: name parts and IDs, card data with its expiration,
 * and the access level with its own expiration.
 */
using System;

namespace GalleLin.ReportCommon.Models
{
    public class ReportUserByAccessGroup
    {
        public int CardholderID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public string EmployeeID { get; set; }
        public string Department { get; set; }
        /// <summary>
        /// CardNumber is a byte, so it only holds 0 to 255.
        /// </summary>
        public byte CardNumber { get; set; }
        public long EncodedCardNumber { get; set; }
        /// <summary>
        /// FacilityCode is a short, so it ranges from -32768 to 32767.
        /// </summary>
        public short FacilityCode { get; set; }
        public DateTime? CardExpiration { get; set; }
        public string AccessLevel { get; set; }
        public string AccessLevelName { get; set; }
        public DateTime? AccessLevelExpiration { get; set; }
    }
}
