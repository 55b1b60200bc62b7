/*
 * Holds a site's registration for the end user portal: the site name, a postal address spread over
 * several string fields, a subscription flag and two contacts. Every registration-level setter
 * goes through the inherited Set helper. Both contacts are created with the object, so Contact1
 * and Contact2 are non-null unless a caller assigns null.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Settings;

/// <summary>
/// The site's registration at the end user portal, with its two contacts.
/// </summary>
public class EndUserPortalRegistration : BaseHardwareClass
{
    private string siteName;
    public string SiteName
    {
        get { return siteName; }
        set { Set(ref siteName, value); }
    }

    private string address1;
    public string Address1
    {
        get { return address1; }
        set { Set(ref address1, value); }
    }

    private string address2;
    public string Address2
    {
        get { return address2; }
        set { Set(ref address2, value); }
    }

    private string city;
    public string City
    {
        get { return city; }
        set { Set(ref city, value); }
    }

    private string state;
    public string State
    {
        get { return state; }
        set { Set(ref state, value); }
    }

    private string zip;
    public string Zip
    {
        get { return zip; }
        set { Set(ref zip, value); }
    }

    private string country;
    public string Country
    {
        get { return country; }
        set { Set(ref country, value); }
    }

    private bool subscription;
    public bool Subscription
    {
        get { return subscription; }
        set { Set(ref subscription, value); }
    }

    /// <summary>
    /// The contact is created up front, so its fields can be filled in at once on a new
    /// registration. Assigning another instance through the setter replaces the whole contact.
    /// </summary>
    private EndUserPortalContact contact1 = new();
    public EndUserPortalContact Contact1
    {
        get { return contact1; }
        set { Set(ref contact1, value); }
    }

    private EndUserPortalContact contact2 = new();
    public EndUserPortalContact Contact2
    {
        get { return contact2; }
        set { Set(ref contact2, value); }
    }

    /// <summary>
    /// A contact of the site.
    /// </summary>
    public class EndUserPortalContact
    {
        /// <summary>
        /// These are plain auto-properties. Changing a contact's Name, Phone or EMail does not go
        /// through Set, unlike the registration's own properties.
        /// </summary>
        public string Name { get; set; }
        public string Phone { get; set; }
        public string EMail { get; set; }
    }
}
