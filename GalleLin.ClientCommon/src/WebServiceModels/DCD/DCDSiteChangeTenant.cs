namespace GalleLin.ClientCommon.WebServiceModels.DCD;

/// <summary>
/// The body of a site's move to another tenant.
/// </summary>
public class DCDSiteChangeTenant
{
    public int SiteID { get; set; }
    public int TenantID { get; set; }
}
