using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// The sign-in of an operator.
/// </summary>
public class OperatorLogin
{
    public string CompanyName { get; set; }
    public string Login { get; set; }
    public string Password { get; set; }
}
