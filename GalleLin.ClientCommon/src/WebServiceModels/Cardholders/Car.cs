using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// A car of a cardholder.
/// </summary>
public class Car : BaseHardwareClass
{
    private int? cardholderID;
    public int? CardholderID
    {
        get { return cardholderID; }
        set { Set(ref cardholderID, value); }
    }

}
