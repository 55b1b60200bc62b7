using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// An optional feature of the license.
/// </summary>
public class OptionalFeatureLicense
{
    public OptionalFeatures Feature { get; set; }
    public bool IsEnabled { get; set; }
}
