namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    /// <summary>
    /// Row of the holidays report. No caller reads a column of it yet, so it has no properties.
    /// </summary>
    public class Holiday
    {
    }
}
