/*
 * Holds a load figure for a given minute, with a flag for today.
 */
namespace GalleLin.DataProvider.Models.MillenniumLog
{
    public class EventsStatistics
    {
        public int Minute { get; set; }
        public int Load { get; set; }
        public bool Today { get; set; }
    }
}
