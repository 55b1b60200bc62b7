using System.Collections.Generic;
using DevExpress.Xpf.Core;
using GalleLin.Common;

namespace GalleLin.Ultra.Helpers
{
    /// <summary>
    /// The application themes the settings offer (theme name, shown text) and the switch to one of
    /// them. The default theme of the settings (AppSettingsBase.CurrentTheme) is Win10Light.
    /// </summary>
    public static class ThemeSwitcher
    {
        public static List<Tuple<string, string>> GetThemes()
        {
            return new List<Tuple<string, string>>
            {
                Tuple.Create("Win10Light", "Light"),
                Tuple.Create("Win10Dark", "Dark"),
            };
        }

        /// <summary>
        /// Applies the theme; the threat level is passed along by the callers and does not change
        /// the theme name.
        /// </summary>
        public static void SetTheme(string themeName, ThreatLevel threatLevel)
        {
            ApplicationThemeHelper.ApplicationThemeName = themeName;
        }
    }
}
