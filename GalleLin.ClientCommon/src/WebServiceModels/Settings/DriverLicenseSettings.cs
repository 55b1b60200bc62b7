/*
 * An empty settings model that declares no members of its own.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Settings;

public class DriverLicenseSettings
{
}
