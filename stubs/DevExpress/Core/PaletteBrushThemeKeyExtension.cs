// Stand-in for DevExpress.Xpf.Utils.Themes.PaletteBrushThemeKeyExtension: the resource key of a theme
// palette brush (theme name and palette entry). The stand-in ships no theme palettes, so a look-up finds
// a brush only where the application adds one under this key.
using System.Reflection;
using System.Windows;

namespace DevExpress.Xpf.Utils.Themes
{
    public class PaletteBrushThemeKeyExtension : ResourceKey
    {
        public string ThemeName { get; set; }

        public string ResourceKey { get; set; }

        public override Assembly Assembly => typeof(PaletteBrushThemeKeyExtension).Assembly;

        public override bool Equals(object obj)
        {
            return obj is PaletteBrushThemeKeyExtension other && other.ThemeName == ThemeName && other.ResourceKey == ResourceKey;
        }

        public override int GetHashCode()
        {
            return (ThemeName, ResourceKey).GetHashCode();
        }
    }
}
