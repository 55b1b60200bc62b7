using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// What the server answers to a sign-in: the operator with its session, the license and the site settings.
/// </summary>
public class LoginInformation
{
    public Operator Operator { get; set; }
    public string CompanyName { get; set; }
    public LicenseInfo LicenseInfo { get; set; }
    public bool MultiCustomerMode { get; set; }
    public bool HideSupportExpiredMessageFor15Days { get; set; }
    public DateTime? SupportExpiredMessageVisibleAfter { get; set; }
    public ImageVerificationSettings ImageVerification { get; set; }
    public bool WindowsPlatform { get; set; }
    public string DefaultTimeZone { get; set; }
}
