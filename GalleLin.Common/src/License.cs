using System;
using System.Collections.Generic;

namespace GalleLin.Common
{
    /// <summary>
    /// The licensed levels and optional features of a company; a feature that is missing counts
    /// as unlicensed.
    /// </summary>
    public class License
    {
        public Dictionary<LicenseFeature, int> LicenseFeatureLevel { get; set; } = new Dictionary<LicenseFeature, int>();
        public Dictionary<OptionalFeatures, bool> OptionalFeatures { get; set; } = new Dictionary<OptionalFeatures, bool>();
        public DateTime EndDate { get; set; }
        public bool IsDemoVersion { get; set; }
    }
}
