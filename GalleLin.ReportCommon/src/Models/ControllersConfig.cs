/*
 * Carries one controller's configuration for reports: raw settings, plus two read-only text
 * properties that are derived on every read from AntiPassbackMode and TimeZoneID.
 */
using System;
using GalleLin.Common;
using GalleLin.Common.DCD;

namespace GalleLin.ReportCommon.Models
{
    public class ControllersConfig
    {
        public HardwareType HardwareType { get; set; }
        public string Name { get; set; }
        public bool OnLine { get; set; }
        public string Tenant { get; set; }
        public int Address { get; set; }
        public SiteAntiPassbackMode AntiPassbackMode { get; set; }

        /// <summary>
        /// The setter ignores its value, so this text always follows AntiPassbackMode as rendered
        /// by AttributeHelper.
        /// </summary>
        public string AntiPassback { get { return AttributeHelper.GetDescriptionAttribute(AntiPassbackMode); } set { return; } }
        public string IPAddress { get; set; }
        public short Port { get; set; }
        public bool DayLightSavingEnabled { get; set; }
        public string TimeZoneID { get; set; }

        public string TimeZone
        {
            get
            {
                TimeZoneInfo timeZoneInfo = null;
                // Yields an empty string when TimeZoneID is null or empty or when no system time
                // zone matches it; otherwise it yields the zone's DisplayName.
                if (string.IsNullOrEmpty(TimeZoneID) || !TimeZoneInfo.TryFindSystemTimeZoneById(TimeZoneID, out timeZoneInfo) || timeZoneInfo == null)
                {
                    return string.Empty;
                }
                else
                {
                    return timeZoneInfo.DisplayName;
                }
            }
            set { return; }
        }
        public bool EnableCardTimeExpiration { get; set; }
    }
}
