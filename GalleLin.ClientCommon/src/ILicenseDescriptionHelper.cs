/*
 * Declares lookups that turn an optional feature or license feature value into its description
 * object.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon
{
  public interface ILicenseDescriptionHelper
  {
    OptionalFeaturesDescription OptionalFeaturesDescription(OptionalFeatures Feature);
    LicenseFeatureDescription LicenseFeatureDescription(LicenseFeature Feature);
  }
}
