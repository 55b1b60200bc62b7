using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Diagnostics;

/// <summary>
/// The communicators and ExTask modules to restart.
/// </summary>
public class CommunicatorsToRestart
{
    public IEnumerable<HardwareType> Communicators { get; set; }
    public IEnumerable<ExTaskType> ExTasks { get; set; }
}
