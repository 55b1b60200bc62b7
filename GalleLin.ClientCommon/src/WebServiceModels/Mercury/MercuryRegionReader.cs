namespace GalleLin.ClientCommon.WebServiceModels.Mercury;

/// <summary>
/// A reader of a Mercury region.
/// </summary>
public class MercuryRegionReader
{
    public int RegionID { get; set; }
    public int ReaderID { get; set; }
    public string ReaderName { get; set; }
    public bool IsOut { get; set; }
}
