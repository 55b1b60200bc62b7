using GalleLin.Common;

namespace GalleLin.ClientCommon.DriverLicenseModel;

/// <summary>
/// Declares no members, so an instance carries no data of its own.
/// </summary>
public class DriverLicenseReaderQrCode
{
}
