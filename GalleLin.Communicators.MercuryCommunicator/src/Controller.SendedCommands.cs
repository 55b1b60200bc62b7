using System.Net.Sockets;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue.MercuryController;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed partial class Controller
    {
        #region Sended commands classes
        private partial class SendedCommands
        {
            /// <summary>
            /// The logger comes from the shared communicator settings rather than dependency
            /// injection, so it is created when the instance is constructed.
            /// </summary>
            private readonly ILogger<SendedCommands> _logger = CommunicatorSettings.Default.GetLogger<SendedCommands>();
            private object _sync = new();
            /// <summary>
            /// Maps each hardware command to the time it was sent; access goes through _sync, as
            /// the class may be shared across threads.
            /// </summary>
            private Dictionary<HardwareCommands, DateTime> _commands = new();

            #region Public methods

            public SendedCommands() { }

            #endregion
        }
        #endregion

        /// <summary>
        /// The integer values are fixed; ONINACTIVETZ is zero and acts as the default.
        /// </summary>
        private enum TriggerMode : int
        {
            /// <summary>
            /// call procedure when time zone is inactive (default)
            /// </summary>
            ONINACTIVETZ = 0,
            /// <summary>
            /// call procedure when time zone is active
            /// </summary>
            ONACTIVETZ = 1,
            /// <summary>
            /// call procedure on first man in
            /// </summary>
            FIRSTMANIN = 2
        }
    }
}
