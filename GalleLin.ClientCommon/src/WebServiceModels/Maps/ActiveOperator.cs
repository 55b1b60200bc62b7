using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Maps;

/// <summary>
/// An operator signed in to the server.
/// </summary>
public class ActiveOperator : BaseClass
{
}
