using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// A free text search of the cardholders.
/// </summary>
public class CustomSearch
{
    public string SearchString { get; set; }
}
