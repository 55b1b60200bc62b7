using System.Collections.Generic;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    /// <summary>
    /// A page of alarms plus the highest ID, for use in the next request.
    /// </summary>
    public class GetAlarmsResult
    {
        public IList<Alarm> Alarms { get; set; }
        public int MaxID { get; set; }
        /// <summary>
        /// Value of the TotalCount output parameter of Alarms_GetList.
        /// </summary>
        public int TotalCount { get; set; }
    }
}
