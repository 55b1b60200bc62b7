/*
 * Holds the product registration as a flat set of string fields: the system serial number, the
 * installation date and the site code, then the company's details and the dealer's, each group
 * marked by a CompanyInfo_ or DealerPerson_ prefix. Every field is a private backing value whose
 * setter goes through the inherited Set. Nothing here validates, trims or formats a value, so
 * empty or null strings are stored as given.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Settings;

/// <summary>
/// The product registration: the site, the company and its dealer.
/// </summary>
public class CompanyInformation : BaseHardwareClass
{
    private string systemSerialNumber;
    public string SystemSerialNumber
    {
        get { return systemSerialNumber; }
        set { Set(ref systemSerialNumber, value); }
    }

    /// <summary>
    /// Nullable, so a registration can exist before any installation date is known; null means that
    /// no date is set.
    /// </summary>
    private DateTime? installationDate;
    public DateTime? InstallationDate
    {
        get { return installationDate; }
        set { Set(ref installationDate, value); }
    }

    /// <summary>
    /// Held as a string with no format check, so any text the server sends is kept.
    /// </summary>
    private string siteCode;
    public string SiteCode
    {
        get { return siteCode; }
        set { Set(ref siteCode, value); }
    }

    /// <summary>
    /// The company group runs from here to CompanyInfo_Position. The underscore names stand as they
    /// are, and renaming any of them changes the property name that callers and any serializer see.
    /// </summary>
    private string companyInfo_FullName;
    public string CompanyInfo_FullName
    {
        get { return companyInfo_FullName; }
        set { Set(ref companyInfo_FullName, value); }
    }

    private string companyInfo_ShortName;
    public string CompanyInfo_ShortName
    {
        get { return companyInfo_ShortName; }
        set { Set(ref companyInfo_ShortName, value); }
    }

    private string companyInfo_VerticalMarket;
    public string CompanyInfo_VerticalMarket
    {
        get { return companyInfo_VerticalMarket; }
        set { Set(ref companyInfo_VerticalMarket, value); }
    }

    /// <summary>
    /// The company has two address lines, Address and Address2, while the dealer group further down
    /// has a single address field.
    /// </summary>
    private string companyInfo_Address;
    public string CompanyInfo_Address
    {
        get { return companyInfo_Address; }
        set { Set(ref companyInfo_Address, value); }
    }

    private string companyInfo_Address2;
    public string CompanyInfo_Address2
    {
        get { return companyInfo_Address2; }
        set { Set(ref companyInfo_Address2, value); }
    }

    private string companyInfo_City;
    public string CompanyInfo_City
    {
        get { return companyInfo_City; }
        set { Set(ref companyInfo_City, value); }
    }

    private string companyInfo_State;
    public string CompanyInfo_State
    {
        get { return companyInfo_State; }
        set { Set(ref companyInfo_State, value); }
    }

    private string companyInfo_Zip;
    public string CompanyInfo_Zip
    {
        get { return companyInfo_Zip; }
        set { Set(ref companyInfo_Zip, value); }
    }

    /// <summary>
    /// Contact name, phone, email and position describe one contact person for the company; the
    /// dealer group repeats the same four fields.
    /// </summary>
    private string companyInfo_ContactName;
    public string CompanyInfo_ContactName
    {
        get { return companyInfo_ContactName; }
        set { Set(ref companyInfo_ContactName, value); }
    }

    private string companyInfo_Phone;
    public string CompanyInfo_Phone
    {
        get { return companyInfo_Phone; }
        set { Set(ref companyInfo_Phone, value); }
    }

    private string companyInfo_EMail;
    public string CompanyInfo_EMail
    {
        get { return companyInfo_EMail; }
        set { Set(ref companyInfo_EMail, value); }
    }

    private string companyInfo_Position;
    public string CompanyInfo_Position
    {
        get { return companyInfo_Position; }
        set { Set(ref companyInfo_Position, value); }
    }

    /// <summary>
    /// The dealer group starts here; unlike the company group, it has no short name, vertical
    /// market or second address line.
    /// </summary>
    private string dealerPerson_Company;
    public string DealerPerson_Company
    {
        get { return dealerPerson_Company; }
        set { Set(ref dealerPerson_Company, value); }
    }

    private string dealerPerson_Address;
    public string DealerPerson_Address
    {
        get { return dealerPerson_Address; }
        set { Set(ref dealerPerson_Address, value); }
    }

    private string dealerPerson_City;
    public string DealerPerson_City
    {
        get { return dealerPerson_City; }
        set { Set(ref dealerPerson_City, value); }
    }

    private string dealerPerson_State;
    public string DealerPerson_State
    {
        get { return dealerPerson_State; }
        set { Set(ref dealerPerson_State, value); }
    }

    private string dealerPerson_Zip;
    public string DealerPerson_Zip
    {
        get { return dealerPerson_Zip; }
        set { Set(ref dealerPerson_Zip, value); }
    }

    private string dealerPerson_ContactName;
    public string DealerPerson_ContactName
    {
        get { return dealerPerson_ContactName; }
        set { Set(ref dealerPerson_ContactName, value); }
    }

    /// <summary>
    /// Phone and email are plain strings with no format check.
    /// </summary>
    private string dealerPerson_Phone;
    public string DealerPerson_Phone
    {
        get { return dealerPerson_Phone; }
        set { Set(ref dealerPerson_Phone, value); }
    }

    private string dealerPerson_EMail;
    public string DealerPerson_EMail
    {
        get { return dealerPerson_EMail; }
        set { Set(ref dealerPerson_EMail, value); }
    }

    /// <summary>
    /// Last field of the dealer group, matching CompanyInfo_Position in the company group.
    /// </summary>
    private string dealerPerson_Position;
    public string DealerPerson_Position
    {
        get { return dealerPerson_Position; }
        set { Set(ref dealerPerson_Position, value); }
    }

}
