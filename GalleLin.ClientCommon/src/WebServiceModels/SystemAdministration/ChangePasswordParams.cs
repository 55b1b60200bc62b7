/*
 * An empty parameter model that declares no members of its own.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

public class ChangePasswordParams
{
}
