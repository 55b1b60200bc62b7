using GalleLin.Common.Interfaces;

namespace GalleLin.DataProvider
{
    /// <summary>
    /// The area a debug line of the log context belongs to (MillenniumLogContext.ExplicitInterfaces.cs).
    /// </summary>
    public enum LogCategory
    {
        Dashboard
    }

    public static class LoggerAdapterExtensions
    {
        /// <summary>
        /// LogDebug with the category written in front of the message.
        /// </summary>
        public static void LogDebug(this ILoggerAdapter logger, string message, LogCategory category)
        {
            logger.LogDebug($"[{category}] {message}");
        }
    }
}
