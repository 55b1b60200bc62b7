using GalleLin.Common.Lanlato;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// One Lanlato setting as it is stored, by name.
    /// </summary>
    public class LanlatoConfigurationItem
    {
        public ConfigurationOption Name { get; set; }
        public string Value { get; set; }
    }
}
