namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Floor map. No caller reads a column of it yet, so it has no properties.
    /// </summary>
    public class FloorMap
    {
    }
}
