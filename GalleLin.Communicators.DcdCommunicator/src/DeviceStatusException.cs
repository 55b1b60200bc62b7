using System;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// This exception carries two flags beside the message: whether the failed command may be
    /// retried, and whether the controller was online.
    /// </summary>
    class DeviceStatusException : Exception
    {
        /// <summary>
        ///     Device status exception constructor
        /// </summary>
        /// <param name="retry">Command should be retried?</param>
        /// <param name="message">Exception text</param>
        /// <param name="online">Controller is online?</param>
        public DeviceStatusException(bool retry, string message, bool online = false)
            : base(message)
        {
            // Both flags are fixed at construction because their setters are private.
            Online = online;
            Retry = retry;
        }

        /// <summary>
        /// Device mode online flag.
        /// </summary>
        public bool Online { get; private set; }

        /// <summary>
        ///     Retry response flag.
        /// </summary>
        public bool Retry { get; private set; }
    }
}
