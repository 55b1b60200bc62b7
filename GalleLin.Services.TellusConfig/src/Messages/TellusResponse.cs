using RALNERIX.Tellus.Common;

namespace GalleLin.Services.TellusConfig.Messages
{
    /// <summary>
    /// The answer TellusConfigServer sends back to the sender of a TellusCommand.
    /// </summary>
    public class TellusResponse
    {
        public CommandType Command { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; } = string.Empty;
        /// <summary>
        /// Discover only: one entry per network adapter of this machine.
        /// </summary>
        public NetworkConfiguration[]? Configurations { get; set; }
    }
}
