using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.HistoricalLog;

/// <summary>
/// An archive file of the historical log.
/// </summary>
public class HistoricalLogFile
{
    public string FileName { get; set; }
    public System.DateTime FiledBegin { get; set; }
    public System.DateTime FiledEnd { get; set; }
}
