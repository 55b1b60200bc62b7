namespace GalleLin.ClientCommon.WebServiceModels
{
    /// <summary>
    /// Tenant
    /// </summary>
    public class Tenant : BaseHardwareClass
    {
    }
}
