namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Report category; OptionalFeature above zero is the licence feature the category needs.
    /// </summary>
    public class ReportCategory
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int OptionalFeature { get; set; }
    }
}
