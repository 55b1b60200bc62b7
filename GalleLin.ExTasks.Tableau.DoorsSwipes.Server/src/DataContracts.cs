using GalleLin.Common.HistoricalLog;

namespace GalleLin.Common.DataContracts
{
    /// <summary>
    /// Conversions DataExport reads its filter values and log rows with.
    /// </summary>
    public static class DataContractsExtensions
    {
        /// <summary>
        /// The string as a date and time; defaultValue when it is missing or not a date.
        /// </summary>
        public static DateTime ToDateTime(this string value, DateTime defaultValue)
        {
            return Converter.ToDateTime(value, defaultValue);
        }

        extension(HistoricalLogRow row)
        {
            /// <summary>
            /// The event's own time: DateAdd less the server's offset plus the event's offset (minutes),
            /// as the Events query computes EventTime, with the event's offset.
            /// </summary>
            public DateTimeOffset EventDate => new DateTimeOffset(row.DateAdd.AddMinutes(row.EventTimeOffset - row.ServerTimeOffset).Ticks, TimeSpan.FromMinutes(row.EventTimeOffset));
        }
    }
}
