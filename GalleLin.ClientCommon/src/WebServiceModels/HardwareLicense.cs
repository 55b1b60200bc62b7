using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// How many devices of a kind the license allows.
/// </summary>
public class HardwareLicense
{
    public LicenseFeature Hardware { get; set; }
    public int Quantity { get; set; }
}
