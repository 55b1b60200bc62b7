using System;
using Microsoft.Extensions.Configuration;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// Settings of the communicator. StartAsync fills Configuration (DcdCommunicatorSettings.json
    /// beside the module), ServiceProvider and DatabaseName; the other properties read
    /// Configuration on each access, so a reloaded file applies without a restart. A key that is
    /// missing or does not parse gives the default named on the property.
    /// </summary>
    internal class DCDSettings
    {
        public static DCDSettings Default { get; } = new DCDSettings();

        public IConfiguration Configuration { get; set; }
        public IServiceProvider ServiceProvider { get; set; }
        public string DatabaseName { get; set; }

        /// <summary>
        /// Set at start from the licence option DcdNewDownload.
        /// </summary>
        public bool EnableNewCardholderDownload { get; set; }

        /// <summary>
        /// The older cardholder and access-level download runs when the licence option is off.
        /// </summary>
        public bool DisableNewCardholderDownload => !EnableNewCardholderDownload;

        /// <summary>
        /// Poll interval in half seconds while no command is queued (default 2, one second).
        /// </summary>
        public int Polling => GetInt("Polling", 2);

        /// <summary>
        /// Poll interval in half seconds while commands are queued (default 10).
        /// </summary>
        public int DownloadPolling => GetInt("DownloadPolling", 10);

        /// <summary>
        /// Seconds to wait for an answer (default 3).
        /// </summary>
        public int RecvTimeout => GetInt("RecvTimeout", 3);

        /// <summary>
        /// Milliseconds to pause after a site command 213; negative uses the packet's own delay,
        /// 0 (default) no pause.
        /// </summary>
        public int DelayAfterCommand => GetInt("DelayAfterCommand", 0);

        /// <summary>
        /// Firmware chunk size for mesh devices (default 128 bytes).
        /// </summary>
        public uint MeshFirmwareBufferSize => (uint)GetInt("MeshFirmwareBufferSize", 128);

        public LogDetailEnum LogDetail => Enum.TryParse(Configuration?["LogDetail"], out LogDetailEnum result) ? result : LogDetailEnum.None;

        /// <summary>
        /// Logs the routine empty history polls too (default false).
        /// </summary>
        public bool LoggedRequestHistory => GetBool("LoggedRequestHistory", false);

        public bool DoDownloadCardsWhenChangingTheFormat => GetBool("DoDownloadCardsWhenChangingTheFormat", true);

        public bool AutoSynhronize => GetBool("AutoSynhronize", false);

        /// <summary>
        /// How often the controller clocks are set (default 1 hour).
        /// </summary>
        public TimeSpan ReloadClockTimeout => GetTimeSpan("ReloadClockTimeout", TimeSpan.FromHours(1));

        /// <summary>
        /// Delay before the dashboard re-reads the statuses of changed devices (default 30 s).
        /// </summary>
        public TimeSpan DashboardTimeout => GetTimeSpan("DashboardTimeout", TimeSpan.FromSeconds(30));

        /// <summary>
        /// Seconds a toggle event may be away from the stored toggle status and still count
        /// (default 60).
        /// </summary>
        public int ToggleModeMaxTimeDifferent => GetInt("ToggleModeMaxTimeDifferent", 60);

        private int GetInt(string key, int defaultValue) => int.TryParse(Configuration?[key], out var result) ? result : defaultValue;

        private bool GetBool(string key, bool defaultValue) => bool.TryParse(Configuration?[key], out var result) ? result : defaultValue;

        private TimeSpan GetTimeSpan(string key, TimeSpan defaultValue) => TimeSpan.TryParse(Configuration?[key], out var result) ? result : defaultValue;
    }
}
