namespace GalleLin.DataProvider
{
    /// <summary>
    /// The process-wide web server whose application log MillenniumNetContext.DCDSites_Add also
    /// writes to. None runs in the processes that host this part, so WebServer is null and
    /// Kernel.WebServer?.… writes nothing.
    /// </summary>
    internal static class Kernel
    {
        internal static WebServerHost? WebServer => null;

        internal sealed class WebServerHost
        {
            public WebServerLoggers Loggers { get; } = new();
        }

        internal sealed class WebServerLoggers
        {
            public ApplicationLog LogApplication { get; } = new();
        }

        internal sealed class ApplicationLog
        {
            public void Debug(string message)
            {
            }
        }
    }
}
