namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Named event color scheme.
    /// </summary>
    public class EventColor
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
