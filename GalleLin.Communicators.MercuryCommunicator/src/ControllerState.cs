namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Connection state of a controller as the communicator tracks it.
    /// </summary>
    public enum ControllerState
    {
        None = 0,
        Disconnected = 1,
        Connecting = 2,
        Online = 3,
        Offline = 4,
        Error = 5,
    }

    /// <summary>
    /// How the controller is reached; TcpIp and TcpIpListener are MercuryController.ControllerToHost
    /// false and true.
    /// </summary>
    public enum ConnectionType
    {
        TcpIp = 0,
        TcpIpListener = 1,
        Serial = 2,
    }

    /// <summary>
    /// A stored on/off (bit) setting.
    /// </summary>
    public enum Flag
    {
        Off = 0,
        On = 1,
    }

    /// <summary>
    /// The stored online setting (Controller.bOnlineOffline) that a controller command compares with.
    /// </summary>
    internal static class CntrlrOnlineOfflineCommand
    {
        public const Flag Offline = Flag.Off;
    }
}
