namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Named filter of the events an operator sees.
    /// </summary>
    public class OperatorEventFilter
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
