/*
 * Holds one time period row: its ID, name, description and an enabled flag.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Time period.
    /// </summary>
    public class TimePeriod
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsEnabled { get; set; }
    }
}
