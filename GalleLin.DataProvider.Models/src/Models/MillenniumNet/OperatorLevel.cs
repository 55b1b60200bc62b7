namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Operator level (a set of rights).
    /// </summary>
    public class OperatorLevel
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
