// Stand-in for DevExpress.Xpf.Core.ApplicationThemeHelper: the name of the application theme. The
// stand-in has no themes, so the name stays unset unless the application sets one.
namespace DevExpress.Xpf.Core
{
    public static class ApplicationThemeHelper
    {
        public static string ApplicationThemeName { get; set; }
    }
}
