using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// A device that can go into an access level.
/// </summary>
public class ObjectForAccessLevel : BaseHardwareOnControllerClass
{

    public object BaseObject { get; set; }
    public bool IsAltered { get; set; }
    public int ObjectId { get; set; }
    public string SubPath { get; set; }
    public int TenantHardwareId { get; set; }
    public int TenantSerialNumber { get; set; }
    public int AltTenantID { get; set; }
    public string TranslatedName { get; set; }
}
