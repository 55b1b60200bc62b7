/*
 * Carries one cardholder's text fields for an intercom download; every member, Photo and PIN
 * included, is a string and stays null unless assigned.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet;

public class IntercomCardholderDownload
{
    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string MiddleName { get; set; }

    public string CompanyEmail { get; set; }

    public string Photo { get; set; }

    public string Phone { get; set; }

    public string PIN { get; set; }

    public string LicensePlateNo { get; set; }

    public string FollowMeList { get; set; }
}
