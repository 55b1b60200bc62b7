using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AssaAbloy;

/// <summary>
/// An AssaAbloy reader schedule.
/// </summary>
public class AssaAbloySchedule : BaseHardwareClass
{

}
