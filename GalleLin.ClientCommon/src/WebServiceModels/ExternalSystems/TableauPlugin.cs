using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// A Tableau plugin assembly the client loads.
/// </summary>
public class TableauPlugin
{
    public int ID { get; set; }
    public string FileName { get; set; }
    public bool IsGlobal { get; set; }
    public Version Version { get; set; }
}
