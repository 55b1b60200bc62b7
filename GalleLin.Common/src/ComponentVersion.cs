using System;

namespace GalleLin.Common
{
    /// <summary>
    /// The name and version of one installed component, as the diagnostics list shows them.
    /// </summary>
    [Serializable]
    public class ComponentVersion
    {
        public ComponentVersion() { }

        public ComponentVersion(ComponentCategories category)
        {
            this.Category = category;
        }

        public ComponentCategories Category { get; set; }
        public string ProductName { get; set; }
        public Version ProductVersion { get; set; }
    }
}
