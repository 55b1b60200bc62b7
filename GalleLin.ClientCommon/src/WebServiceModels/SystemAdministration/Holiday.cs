using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// A holiday, for the tenants listed in InTenants.
/// </summary>
public class Holiday : BaseClass
{
    private int holidayLength;
    public int HolidayLength
    {
        get { return holidayLength; }
        set { Set(ref holidayLength, value); }
    }

    private string inTenants;
    /// <summary>
    /// Comma-separated tenant IDs.
    /// </summary>
    public string InTenants
    {
        get { return inTenants; }
        set { Set(ref inTenants, value); }
    }

    [Newtonsoft.Json.JsonIgnore]
    public int[] InTenantsAsArray => InTenants?.StringToArrayOfInt() ?? [];
}
