using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// The result of a command sent to an ExTask module.
/// </summary>
public class OperatorCommandResult
{
    public bool Found { get; set; }
    public string Result { get; set; }
}
