namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Visitor that may not be let in.
    /// </summary>
    public class VisitorBlocked
    {
        public int ID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Comment { get; set; }
    }
}
