using System;
using GalleLin.Common;

namespace GalleLin.Services.Scheduler.Schedules
{
    /// <summary>
    /// The data-analytics expiry the archive schedule reads from the licence: the licence's end
    /// date when it grants DataAnalytics, else never (DateTime.MinValue).
    /// </summary>
    internal static class LicenseExtention
    {
        extension(License license)
        {
            public DateTime DataAnalytics =>
                license.LicenseFeatureLevel.TryGetValue(LicenseFeature.DataAnalytics, out var level) && level > 0 ? license.EndDate : DateTime.MinValue;
        }
    }
}
