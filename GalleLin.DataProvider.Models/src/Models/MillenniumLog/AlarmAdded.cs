/*
 * Pairs an ID with a HistoryID; data only, with no behaviour.
 */
namespace GalleLin.DataProvider.Models.MillenniumLog
{
    public class AlarmAdded
    {
        public int ID { get; set; }
        public int HistoryID { get; set; }
    }
}
