using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// A custom field of the cardholders.
/// </summary>
public class CardholderCustomField : BaseHardwareClass
{

}
