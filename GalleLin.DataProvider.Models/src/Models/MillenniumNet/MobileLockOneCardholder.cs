namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// MobileLockOne account of a cardholder.
    /// </summary>
    public class MobileLockOneCardholder
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
