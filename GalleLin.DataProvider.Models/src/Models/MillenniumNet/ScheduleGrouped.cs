namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Pair of schedules (start and end) run as one.
    /// </summary>
    public class ScheduleGrouped
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int? StartScheduleID { get; set; }
        public int? EndScheduleID { get; set; }
    }
}
