namespace GalleLin.Ultra.Models
{
    /// <summary>
    /// A quick access toolbar button kept in the user settings: its command's resource name and parameter.
    /// </summary>
    public class QuickAccessToolbarButtonInfo
    {
        public string Command { get; set; }
        public string Parameter { get; set; }
    }
}
