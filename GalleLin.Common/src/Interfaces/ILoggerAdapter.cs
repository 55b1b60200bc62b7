/*
 * Declares a logging facade with Critical, Debug, Error, Information, Trace and Warning methods.
 * Each level comes in an overload with an Exception and one without, and every overload takes a
 * message and params arguments. IsEnabled takes a Microsoft.Extensions.Logging LogLevel. The
 * generic ILoggerAdapter<T> below inherits every member and adds none.
 */
using System;
using Microsoft.Extensions.Logging;

namespace GalleLin.Common.Interfaces
{
    public interface ILoggerAdapter
    {
        void LogCritical(Exception exception, string message, params object[] args);
        void LogCritical(string message, params object[] args);
        void LogDebug(Exception exception, string message, params object[] args);
        void LogDebug(string message, params object[] args);
        void LogError(string message, params object[] args);
        void LogError(Exception exception, string message, params object[] args);
        void LogInformation(Exception exception, string message, params object[] args);
        void LogInformation(string message, params object[] args);
        void LogTrace(Exception exception, string message, params object[] args);
        void LogTrace(string message, params object[] args);
        void LogWarning(Exception exception, string message, params object[] args);
        void LogWarning(string message, params object[] args);
        /// <summary>
        /// Takes the LogLevel from Microsoft.Extensions.Logging, so level checks use that library's
        /// values.
        /// </summary>
        bool IsEnabled(LogLevel level);
    }
}

namespace GalleLin.Common.Interfaces
{
    /// <summary>
    /// The adapter for the logger of category T, so it can be injected per class.
    /// </summary>
    public interface ILoggerAdapter<T> : ILoggerAdapter
    {
    }
}
