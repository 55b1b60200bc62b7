using Newtonsoft.Json;

namespace GalleLin.ExTasks.Intercom2N.Models
{
    /// <summary>
    /// Information about the device system returned by the API base on 
    /// roll of the requester. Only authorized user or viewer file 
    /// access role can log in .
    /// </summary>
    public class SystemInfo : _2NResponse
    {
        /// <summary>
        /// Result is created up front, so it is not null when the reply omits "result".
        /// </summary>
        [JsonProperty("result")]
        public SysInfo Result { get; set; } = new();
    }

    /// <summary>
    /// Every field is a string that defaults to empty, so a missing field reads as "" and versions
    /// are never parsed.
    /// </summary>
    public class SysInfo
    {
        [JsonProperty("variant")]
        public string Variant { get; set; } = string.Empty;

        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; } = string.Empty;

        [JsonProperty("hwVersion")]
        public string HwVersion { get; set; } = string.Empty;

        [JsonProperty("swVersion")]
        public string SwVersion { get; set; } = string.Empty;

        [JsonProperty("buildType")]
        public string BuildType { get; set; } = string.Empty;

        [JsonProperty("deviceName")]
        public string DeviceName { get; set; } = string.Empty;
    }
}
