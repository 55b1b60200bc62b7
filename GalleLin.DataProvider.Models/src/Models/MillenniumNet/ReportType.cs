namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Report and the category it belongs to.
    /// </summary>
    public class ReportType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int CategoryID { get; set; }
    }
}
