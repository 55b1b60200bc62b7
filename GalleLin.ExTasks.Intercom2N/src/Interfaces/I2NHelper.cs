using System.Net;
using GalleLin.ExTasks.Intercom2N.Models;

namespace GalleLin.ExTasks.Intercom2N.Interfaces
{
    public interface I2NHelper
    {
        /// <summary>
        /// Update the current configuration. Because it's called after creating the helper 
        /// </summary>
        /// <param name="BaseAddress"></param>
        /// <param name="Credential"></param>
        /// <param name="serviceProvider"></param>
        void Configure(string BaseAddress, NetworkCredential Credential, IServiceProvider serviceProvider);

        /// <summary>
        /// unsubscribes the event log.
        /// </summary>
        /// <param name="LogID"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        Task<bool> LogUnsubscribe(int LogID, CancellationToken ct = default);

        /// <summary>
        /// Allocates a new event log on the terminal. This process, along with log reading, can
        /// also be simulated by a single method "logpull". By default, when calling the "Login" 
        /// method, no event log is allocated on the terminal. When you call any method to read
        /// events, a temporary resource is used by default. Use "logpull" or "log/subscribe" 
        /// together with "log/pull" when you need to slow down the rate of changes in the 
        /// terminal event log
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="TimeoutToRelease"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        Task<_2NResponse> LogSubscribe(string[]? filter = null, uint TimeoutToRelease = 3600, CancellationToken ct = default);

        /// <summary>
        /// Reads the events from the subscribed event log.
        /// </summary>
        /// <param name="LogID"></param>
        /// <param name="Timeout"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        Task<_2NResponse> ReadLogs(long LogID, uint Timeout = 30, CancellationToken ct = default);

        /// <summary>
        /// Updates the current configuration using the file that must be encoded 
        /// either in the body of the request or sent via the respective REST 
        /// API message. 
        /// </summary>
        /// <param name="ConfigurationFileName"></param>
        /// <param name="DeviceID"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        Task<ResponseResult> UpdateCardholderConfiguration(string ConfigurationFileName, int DeviceID, CancellationToken ct = default);

        /// <summary>
        /// Returns the current 2N® Helios IP configuration in the form of an XML file. You can save the 
        /// file on a computer and send it any time upon request using the configuration/set request. 
        /// The request returns the configuration text.
        /// </summary>
        /// <param name="ct"></param>
        /// <returns></returns>
        Task<ResponseResult> GetConfigurationAsync(CancellationToken ct = default);

        /// <summary>
        /// Returns a list of users saved on the device and their corresponding card and PIN codes.
        /// </summary>
        /// <param name="ct"></param>
        /// <returns></returns>
        Task<_2NResponse> GetUsersAsync(CancellationToken ct = default);

        /// <summary>
        /// Unlike the log and user methods, this returns the concrete type directly.
        /// </summary>
        Task<SystemInfo> GetSystemInfoAsync(CancellationToken ct = default);

        /// <summary>
        /// Only a bool comes back, so a rejected credential and an unreachable device look the same
        /// here.
        /// </summary>
        Task<bool> VerifyCredential(CancellationToken ct = default);

        Task<CameraCaps> GetCameraInfo(CancellationToken ct = default);
    }
}
