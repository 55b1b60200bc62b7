namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Row of CardAccessLevel_Count. No caller reads a column of it yet, so it has no properties.
    /// </summary>
    public class AccessLevelCardholdersCount
    {
    }
}
