/*
 * Report row pairing a person's names and IDs with an access level, time period, card data, and
 * active and expired flags.
 */
using System.Linq;

namespace GalleLin.DataProvider.Models.MillenniumNet.Reports;

public class UserByAccessPoint
{
    public string LastName { get; set; }
    public string FirstName { get; set; }
    public string MiddleName { get; set; }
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

    /// <summary>
    /// Joins the last, first and middle names with ", " and trims spaces and commas from both ends.
    /// For example, "Doe", "Ann" and a null middle name give "Doe, Ann, ", which trims to "Doe,
    /// Ann". An empty inner part still leaves ", , ".
    /// </summary>
    public override string ToString()
    {
        return string.Join(", ", new[] { LastName, FirstName, MiddleName }).Trim(' ', ',');
    }
}
