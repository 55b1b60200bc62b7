using GalleLin.Common;
using System.Collections.Generic;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// A floor a cardholder may call from the 2N intercoms.
/// </summary>
public class Intercom2NCardholderFloor : BaseClass
{
    private List<int> tenants = new();
    public List<int> Tenants
    {
        get { return tenants; }
        set { Set(ref tenants, value); }
    }

}
