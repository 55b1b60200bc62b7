/*
 * Lets code that depends on ILoggerAdapter<T> log through Microsoft.Extensions.Logging by wrapping
 * an ILogger<T>. Each method hands its message template and arguments unchanged to the LogX
 * extension method of the same level, with or without an exception, and IsEnabled asks the inner
 * logger.
 */
using System;
using GalleLin.Common.Interfaces;
using Microsoft.Extensions.Logging;

namespace GalleLin.Common
{
    /// <summary>
    /// Passes every call on to the ILogger of T; registered as an open generic for ILoggerAdapter&lt;T&gt;.
    /// </summary>
    public class LoggerAdapter<T> : ILoggerAdapter<T>
    {
        /// <summary>
        /// Supplied by dependency injection; its category is the full name of T, so every entry is
        /// filed under T.
        /// </summary>
        private readonly ILogger<T> logger;

        public LoggerAdapter(ILogger<T> logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// The exception overloads pass the exception separately, so the provider records it apart
        /// from the text. Placeholders in the template are filled from args in order: "Door {Id}"
        /// with 5 logs "Door 5".
        /// </summary>
        public void LogCritical(Exception exception, string message, params object[] args) => logger.LogCritical(exception, message, args);
        public void LogCritical(string message, params object[] args) => logger.LogCritical(message, args);
        public void LogDebug(Exception exception, string message, params object[] args) => logger.LogDebug(exception, message, args);
        public void LogDebug(string message, params object[] args) => logger.LogDebug(message, args);
        public void LogError(string message, params object[] args) => logger.LogError(message, args);
        public void LogError(Exception exception, string message, params object[] args) => logger.LogError(exception, message, args);
        public void LogInformation(Exception exception, string message, params object[] args) => logger.LogInformation(exception, message, args);
        public void LogInformation(string message, params object[] args) => logger.LogInformation(message, args);
        public void LogTrace(Exception exception, string message, params object[] args) => logger.LogTrace(exception, message, args);
        public void LogTrace(string message, params object[] args) => logger.LogTrace(message, args);
        public void LogWarning(Exception exception, string message, params object[] args) => logger.LogWarning(exception, message, args);
        public void LogWarning(string message, params object[] args) => logger.LogWarning(message, args);
        /// <summary>
        /// Callers can check this before building costly arguments, and get the inner logger's
        /// answer for that level.
        /// </summary>
        public bool IsEnabled(LogLevel level) => logger.IsEnabled(level);
    }
}
