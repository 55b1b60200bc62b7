using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.ViewModels.Common;

/// <summary>
/// The single entry of the operator command form: the command being prepared, sent as a hot
/// command is (command, hardware type, object).
/// </summary>
public class OperatorCommand : HotCommand
{
}
