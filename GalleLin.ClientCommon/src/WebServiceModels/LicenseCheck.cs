using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// The answer to a license check on the licensing server.
/// </summary>
public class LicenseCheck
{
    public bool NewLicensePresent { get; set; }
    public bool SuccessfullyUpdated { get; set; }
    public string Error { get; set; }
}
