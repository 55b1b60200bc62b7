using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// A custom field of the cardholders.
/// </summary>
public class CardholderCustomField : BaseHardwareClass
{

    public int HardwareIndexNr { get; set; }
    public bool IsInherited { get; set; }
    public object Owner { get; set; }
    public object OwnerClass { get; set; }
}
