// Stand-in for CefSharp.Cef, CefSharp.CefSettingsBase and CefSharp.Wpf.CefSettings (package CefSharp.Wpf):
// process-wide browser start-up. The settings are kept for the browsers created afterwards.
namespace CefSharp
{
    public interface IBrowserProcessHandler
    {
    }

    public abstract class CefSettingsBase
    {
        /// <summary>Folder for the browser cache and profile data.</summary>
        public string CachePath { get; set; }
    }

    public static class Cef
    {
        internal static CefSettingsBase Settings { get; private set; }

        public static bool Initialize(CefSettingsBase settings, bool performDependencyCheck, IBrowserProcessHandler browserProcessHandler)
        {
            Settings = settings;
            return true;
        }
    }
}

namespace CefSharp.Wpf
{
    public class CefSettings : CefSettingsBase
    {
    }
}
