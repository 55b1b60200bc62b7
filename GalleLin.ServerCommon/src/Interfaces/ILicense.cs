/*
 * Per-company license access: reads the license, validates it against a site key, gets the site
 * code, and authorizes with it.
 */
using GalleLin.Common;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface ILicense
    {
        License GetLicense(int CompanyID);
        License ValidateLicense(int CompanyID, string SiteKey);
        string GetSiteCode(int CompanyID);
        string Authorize(int CompanyID, string SiteCode);
    }
}
