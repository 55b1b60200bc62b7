namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Cardholder to load into a 2N intercom's phone book, with the group it goes in (null: none).
    /// </summary>
    public class Intercom2NCardholder
    {
        public int CardholderID { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public int? GroupID { get; set; }
    }
}
