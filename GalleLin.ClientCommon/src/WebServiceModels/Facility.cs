namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// A facility; DatabaseConnectionName is set by the caller.
/// </summary>
public class Facility
{
    public string DatabaseConnectionName { get; set; }
}
