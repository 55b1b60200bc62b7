/*
 * Fans each log message out to two loggers: an ILogger taken from the dependency-injection
 * container, and the shared Serilog logger of CompanyLog. Null or empty messages are dropped
 * before either logger is called. CompanyLog.Instance.Log is only assigned in SetCompanyID, so
 * that must have run before any Write method is called.
 */
using System;
using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GalleLin.Communicators.MobileLockOneCommunicator.Common
{
    /// <summary>
    /// Provides code logging for the solution.
    /// </summary>
    internal class CommonLog
    {
        private ILogger _Logger;

        private static CommonLog _Instance;
        /// <summary>
        /// Created lazily on first access, so the settings' ServiceProvider must already be set
        /// when this property is first read.
        /// </summary>
        public static CommonLog Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new CommonLog();
                }

                return _Instance;
            }
        }

        public CommonLog()
        {
            // GetRequiredService throws if no ILogger<MobileLockOneCommunicator> is registered, so
            // the singleton is never created without a logger.
            this._Logger = MobileLockOneSettings.Default.ServiceProvider.GetRequiredService<ILogger<MobileLockOneCommunicator>>();
        }

        public void WriteAlways(string message)
        {
            if (string.IsNullOrEmpty(message)) { return; }

            // Write the message.
            this._Logger.LogInformation(message);
            CompanyLog.Instance.Log.Information(message);
            // Only WriteAlways also sends the message to System.Diagnostics trace listeners.
            Trace.WriteLine(message);
        }

        public void WriteInfo(string message)
        {
            if (string.IsNullOrEmpty(message)) { return; }

            // Write the message.
            this._Logger.LogInformation(message);
            CompanyLog.Instance.Log.Information(message);
        }

        public void WriteWarning(string message)
        {
            if (string.IsNullOrEmpty(message)) { return; }

            // Write the message.
            this._Logger.LogWarning(message);
            CompanyLog.Instance.Log.Warning(message);
        }

        public void WriteError(string message, Exception exception = null)
        {
            if (string.IsNullOrEmpty(message)) { return; }

            // Write the message.
            this._Logger.LogError(exception, message);
            // Concatenating a null exception adds an empty string, so the file gets the message
            // plus a trailing newline.
            CompanyLog.Instance.Log.Error(message + Environment.NewLine + exception);
        }
    }
}
