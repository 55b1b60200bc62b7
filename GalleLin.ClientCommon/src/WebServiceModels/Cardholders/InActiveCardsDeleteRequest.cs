using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// Deleting the cards (or cardholders) not used since a date.
/// </summary>
public class InActiveCardsDeleteRequest
{
    public DateTime FromDate { get; set; }
    public bool DeleteCards { get; set; }
}
