using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// The state of a Tableau report request.
/// </summary>
public class TableauResponse
{
    public Guid RequestID { get; set; }
    public bool IsFinished { get; set; }
    public bool IsSuccess { get; set; }
    public string Message { get; set; }
}
