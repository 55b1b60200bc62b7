/*
 * Bundles a list of events with a MaxID value; nothing here computes either value.
 */
using System.Collections.Generic;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    public class GetEventsResult
    {
        public IList<Event> Events { get; set; }
        public int MaxID { get; set; }
    }
}
