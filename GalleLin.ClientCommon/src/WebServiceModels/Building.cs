namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// A building; mapped onto a Facility.
/// </summary>
public class Building
{
}
