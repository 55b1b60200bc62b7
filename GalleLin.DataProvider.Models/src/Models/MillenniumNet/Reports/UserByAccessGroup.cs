/*
 * Report row linking a cardholder to an access level. It holds name, employee and department
 * fields, a card number, encoded number and facility code, and optional card and access level
 * expiry dates.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    public class UserByAccessGroup
    {
        public int CardholderID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public string EmployeeID { get; set; }
        public string Department { get; set; }
        public byte CardNumber { get; set; }
        public long EncodedCardNumber { get; set; }
        public short FacilityCode { get; set; }
        public DateTime? CardExpiration { get; set; }
        public string AccessLevel { get; set; }
        public string AccessLevelName { get; set; }
        public DateTime? AccessLevelExpiration { get; set; }
    }
}
