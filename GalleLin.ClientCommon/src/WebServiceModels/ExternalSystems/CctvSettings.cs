using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// The CCTV systems' connection settings.
/// </summary>
public class CctvSettings : BaseHardwareClass
{
    private MgiCctvSettings mgi = new();
    public MgiCctvSettings Mgi
    {
        get { return mgi; }
        set { Set(ref mgi, value); }
    }

    private DigitalWatchdogCctvSettings digitalWatchdog = new();
    public DigitalWatchdogCctvSettings DigitalWatchdog
    {
        get { return digitalWatchdog; }
        set { Set(ref digitalWatchdog, value); }
    }

    /// <summary>
    /// The MellaTor (MGI) cloud: its grouped token and state, and whether alarms create clips.
    /// </summary>
    public class MgiCctvSettings
    {
        public string GroupedToken { get; set; }
        public bool IsOnline { get; set; }
        /// <summary>
        /// Whether the Digital Watchdog server is reached through its cloud (the player checks it).
        /// </summary>
        public bool IsCloudBased { get; set; }
        public bool CreateClipOnAlarm { get; set; }
    }
    
    /// <summary>
    /// The Digital Watchdog server.
    /// </summary>
    public class DigitalWatchdogCctvSettings
    {
        public string Address { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Whether the server reached the Digital Watchdog server (the players check it).
        /// </summary>
        public bool IsOnline { get; set; }
        /// <summary>
        /// Whether the Digital Watchdog server is reached through its cloud (the player checks it).
        /// </summary>
        public bool IsCloudBased { get; set; }
    }
}
