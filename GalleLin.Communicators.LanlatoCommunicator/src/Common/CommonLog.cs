/*
 * Sends each log message to two sinks: the ILogger<LanlatoCommunicator> from the settings' service
 * provider and the Serilog logger in CompanyLog.Instance. WriteAlways also echoes the message to
 * System.Diagnostics.Trace. Callers use the lazily created Instance. CompanyLog.SetCompanyID must
 * have built CompanyLog's logger before any write, because every write method dereferences
 * CompanyLog.Instance.Log.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;

namespace GalleLin.Communicators.LanlatoCommunicator.Common
{
    internal class CommonLog
    {
        readonly ILogger _Logger;

        static CommonLog _Instance;
        /// <summary>
        /// Created on first access, so the service provider must already hold the ILogger
        /// registration by then.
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
            // Throws unless ILogger<LanlatoCommunicator> is registered in the settings' service
            // provider.
            _Logger = LanlatoSettings.Default.ServiceProvider.GetRequiredService<ILogger<LanlatoCommunicator>>();
        }

        public void WriteAlways(string message)
        {
            // Null or empty messages are dropped before they reach either sink.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            _Logger.LogInformation(message);

            CompanyLog.Instance.Log.Information(message);
            System.Diagnostics.Trace.WriteLine(message);
        }

        public void WriteInfo(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            _Logger.LogInformation(message);

            CompanyLog.Instance.Log.Information(message);
        }

        public void WriteWarning(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            _Logger.LogWarning(message);
            CompanyLog.Instance.Log.Warning(message);
        }

        public void WriteError(string message, Exception exception = null)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            _Logger.LogError(exception, message);

            // A null exception concatenates as an empty string, so only the message and a trailing
            // newline are written.
            CompanyLog.Instance.Log.Error(message + Environment.NewLine + exception);
        }
    }
}
