namespace GalleLin.Communicators.LanlatoCommunicator.Common.Utils
{
    /// <summary>
    /// The technology name the TLS server puts in front of its log lines (SslTcpServer).
    /// </summary>
    internal static class DeviceConfiguration
    {
        public const string TechnologyName = "Lanlato";
    }
}
