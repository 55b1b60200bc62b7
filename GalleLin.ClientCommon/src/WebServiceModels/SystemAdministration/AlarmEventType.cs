using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// An event a definition can refer to, of an object type.
/// </summary>
public class AlarmEventType : BaseClass
{

}
