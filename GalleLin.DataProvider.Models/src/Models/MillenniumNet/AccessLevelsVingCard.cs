namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Row of AccessLevels_VingCardGetList. No caller reads a column of it yet, so it has no properties.
    /// </summary>
    public class AccessLevelsVingCard
    {
    }
}
