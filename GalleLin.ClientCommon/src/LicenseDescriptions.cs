namespace GalleLin.ClientCommon
{
    /// <summary>
    /// Description of an optional feature, as returned by ILicenseDescriptionHelper.
    /// </summary>
    public class OptionalFeaturesDescription
    {
    }

    /// <summary>
    /// Description of a licence feature, as returned by ILicenseDescriptionHelper.
    /// </summary>
    public class LicenseFeatureDescription
    {
    }
}
