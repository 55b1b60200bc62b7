using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// Cardholder data used as a template of new cardholders and as search criteria.
/// </summary>
public class CardholderTemplate : Cardholder
{
}
