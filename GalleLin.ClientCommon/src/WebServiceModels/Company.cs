using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// A company, by name (single sign-on).
/// </summary>
public class Company
{
    public string CompanyName { get; set; }
}
