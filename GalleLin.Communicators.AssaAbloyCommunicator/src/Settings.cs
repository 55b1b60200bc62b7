using GalleLin.Common;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    /// <summary>
    /// Settings of the communicator. StartAsync fills Configuration (AssaAbloyCommunicatorSettings.json
    /// beside the module), ServiceProvider, DatabaseName and Logger; the other properties read
    /// Configuration on each access. A flag that is missing or does not parse is false; a missing
    /// callback address is null.
    /// </summary>
    internal class Settings
    {
        public static Settings Default { get; } = new Settings();

        public IConfiguration Configuration { get; set; }
        public IServiceProvider ServiceProvider { get; set; }
        public string DatabaseName { get; set; }
        public ILogger Logger { get; set; }

        /// <summary>
        /// No callback host is opened and no callback is registered: new logs are polled instead.
        /// </summary>
        public bool DisableCallback => GetBool("DisableCallback");

        /// <summary>
        /// Readers not yet confirmed on the controller are confirmed on their first download.
        /// </summary>
        public bool AutoConfirm => GetBool("AutoConfirm");

        /// <summary>
        /// Removing a controller also removes its access points from the DSR.
        /// </summary>
        public bool DeleteAccessPointsWithTheController => GetBool("DeleteAccessPointsWithTheController");

        /// <summary>
        /// Which entries the per-controller debug file receives.
        /// </summary>
        public LogDetailEnum LogDetail => Enum.TryParse(Configuration?["LogDetail"], out LogDetailEnum result) ? result : LogDetailEnum.None;

        /// <summary>
        /// The address the callback host listens on, for example http://0.0.0.0:8089.
        /// </summary>
        public static string CallbackBindingAddress => Default.Configuration?["CallbackBindingAddress"];

        /// <summary>
        /// The callback URL registered with the DSR and served by the callback host, for example
        /// http://ultra-server:8089/DsrCallback.
        /// </summary>
        public static string CallbackHostName => Default.Configuration?["CallbackHostName"];

        private bool GetBool(string key)
        {
            return bool.TryParse(Configuration?[key], out var value) && value;
        }

        /// <summary>
        /// Device-map types of the DSR objects that have no ObjectType of their own. They are
        /// stored in the device map, so they are fixed, and lie past the end of ObjectType so they
        /// never equal one of its members.
        /// </summary>
        public static class AssaAbloyHardwareType
        {
            public static readonly ObjectType HolidayGroup = (ObjectType)1001;
            public static readonly ObjectType DayPeriod = (ObjectType)1002;
            public static readonly ObjectType DoorAccessPointMode = (ObjectType)1003;

            public static IEnumerable<ObjectType> GetAll()
            {
                return new[] { HolidayGroup, DayPeriod, DoorAccessPointMode };
            }
        }
    }
}
