namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Row of the AssaAbloy access level download list. No caller reads a column of it yet, so it has
    /// no properties.
    /// </summary>
    public class AssaAbloyAccessLevelDownload
    {
    }
}
