using System;
using System.Collections.Generic;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.HistoricalLog
{
    /// <summary>
    /// Request for a historical log export: time range (UTC), record kind, text and categories.
    /// </summary>
    public class HistoricalLogGet
    {
        /// <summary>
        /// Start of the range
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// End of the range
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Kind of records
        /// </summary>
        public ViewHistoricalLogRecordsType ViewRecordType { get; set; }

        /// <summary>
        /// Text the records must contain
        /// </summary>
        public string TextFilter { get; set; }

        /// <summary>
        /// Event categories
        /// </summary>
        public List<FilterCategory> SelectedCategories { get; set; }
    }
}
