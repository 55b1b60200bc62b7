using System;
using GalleLin.DataProvider.Models;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    /// <summary>
    /// One routing row for an alarm sent to an operator; per the column notes every field is
    /// non-null, and the string fields have fixed length limits.
    /// </summary>
    public class Routing
    {
        public int AlarmID { get; set; } // int, not null
        public int OperatorID { get; set; } // int, not null
        public string Origin { get; set; } // nvarchar(250), not null
        public DateTime Time { get; set; } // datetime, not null
        /// <summary>
        /// A time offset stored as smallint alongside Time, which is kept as a plain datetime
        /// without a zone.
        /// </summary>
        public short TimeOffset { get; set; } // smallint, not null
        public string ObjectTypeName { get; set; } // nvarchar(250), not null
        public string ObjectName { get; set; } // nvarchar(250), not null
        public string DisplayStatus { get; set; } // nvarchar(100), not null
        public string CustomText { get; set; } // nvarchar(200), not null
        public string AdditionalInfo { get; set; } // nvarchar(250), not null

    }
}
