using System;

namespace GalleLin.Common
{
    /// <summary>
    /// Ties an enum member to the optional feature that must be licensed for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
    public class OptionalFeatureAttribute : Attribute
    {
        public OptionalFeatures OptionalFeature { get; private set; }

        public OptionalFeatureAttribute(OptionalFeatures optionalFeature)
        {
            this.OptionalFeature = optionalFeature;
        }
    }
}
