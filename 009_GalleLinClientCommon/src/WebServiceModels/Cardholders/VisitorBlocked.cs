using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// A blocked visitor.
/// </summary>
public class VisitorBlocked : BaseHardwareClass
{

    public string CabinetName { get; set; }
    public bool HadAssign { get; set; }
    public bool IsChecked { get; set; }
    public string LockerName { get; set; }
    public string ObjectName { get; set; }
    public int UOID { get; set; }
}
