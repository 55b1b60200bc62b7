using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// An access level of a card, with its own validity.
/// </summary>
public class CardAccessLevel
{
    public DateTime? ActivationDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
}
