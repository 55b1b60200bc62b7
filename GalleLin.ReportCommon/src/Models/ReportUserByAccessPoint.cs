/*
 * Holds one row of users at an access point: name parts, employee and plate IDs, the access level
 * and time period, card data, and active and expired flags.
 */
using System;
using System.Linq;

namespace GalleLin.ReportCommon.Models
{
    public class ReportUserByAccessPoint
    {
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleInitial { get; set; }
        public string EmployeeID { get; set; }
        public string LicensePlateNo { get; set; }
        public string AccessLevelName { get; set; }
        public string TimePeriodName { get; set; }
        public byte CardNumber { get; set; }
        public short FacilityCode { get; set; }
        public long EncodedCardNumber { get; set; }
        public bool Active { get; set; }
        public bool Expired { get; set; }

        public override string ToString()
        {
            // Joins the last name, first name and middle initial with ", ", then trims spaces and
            // commas from both ends. Join treats null as empty, so ("A", "B", null) becomes "A, B,
            // " and then "A, B". A middle gap stays, so ("A", null, "C") gives "A, , C".
            return string.Join(", ", new[] { LastName, FirstName, MiddleInitial }).Trim(new[] { ' ', ',' });
        }
    }
}
