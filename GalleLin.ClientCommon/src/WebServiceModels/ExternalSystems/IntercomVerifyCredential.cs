using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// An intercom's address and credentials to verify.
/// </summary>
public class IntercomVerifyCredential
{
    public string Address { get; set; }
    public string Login { get; set; }
    public string Password { get; set; }
}
