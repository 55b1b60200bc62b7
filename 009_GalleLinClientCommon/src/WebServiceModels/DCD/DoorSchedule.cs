using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD;

public class DoorSchedule
{
}
