/*
 * Holds every user setting as a plain property with a default, and is the shape AppSettings reads
 * from and writes to the JSON settings file. When a key is absent from the file, Json.NET leaves
 * the property at the initializer value shown here.
 */
using DevExpress.Xpf.Ribbon;
using System;
using System.Windows;

namespace GalleLin.Ultra.Models
{
    public class AppSettingsBase
    {
        public string DevExpressRibbonQuickAccessToolbar { get; set; } = string.Empty;
        public RibbonQuickAccessToolbarShowMode DevExpressShowQuickAccessToolbarOnTop { get; set; }
        /// <summary>
        /// A zero location and a zero size are the defaults before any window position has been
        /// stored.
        /// </summary>
        public Point WindowLocation { get; set; } = new Point(0, 0);
        public Size WindowSize { get; set; } = new Size(0, 0);
        public WindowState WindowState { get; set; }
        public string ServerUrl { get; set; } = string.Empty;
        public string CompanyName { get; set; } = "My Company";
        public string CardholderSearchColumns { get; set; } = string.Empty;
        public string InstallationUrl { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to 1000 events; the two dashboard counts below default to 10 and the live view
        /// to one window.
        /// </summary>
        public int MaxVisibleEventsCount { get; set; } = 1000;
        public bool EventGridFixedRowHeight { get; set; } = true;
        public bool EventGridAdditionalInfoVisible { get; set; } = true;
        public bool RibbonIsMinimized { get; set; }
        public int LiveViewWindowCount { get; set; } = 1;
        public Version CurrentVersion { get; set; } = new Version(1, 0, 0, 0);
        public Visibility AlarmsPaneVisible { get; set; }
        public string CurrentTheme { get; set; } = "Win10Light";
        public bool DisableAlarmSound { get; set; }
        public bool WarningDifferentServerDisabled { get; set; }

        public int DashboardCamera1ID { get; set; }
        public int DashboardCamera2ID { get; set; }
        public int DashboardCamera3ID { get; set; }
        public int DashboardEventsPer { get; set; } = 10;
        public int DashboardInvalidUsersPer { get; set; } = 10;
        public bool AutoDomainRecognition { get; set; }
        public bool DesktopLinkCreated { get; set; }
        public bool AllowSpeechControl { get; set; }
        /// <summary>
        /// The camera the playback lists are limited to; negative for all cameras.
        /// </summary>
        public int CctvPlayback_TargetCamera { get; set; } = -1;
    }
}
