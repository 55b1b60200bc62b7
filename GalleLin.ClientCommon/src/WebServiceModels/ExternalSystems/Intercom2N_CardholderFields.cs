using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// The cardholder fields sent to the 2N intercoms.
/// </summary>
public class Intercom2N_CardholderFields : BaseHardwareClass
{

}
