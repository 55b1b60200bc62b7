namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Row of the VingCard encoders list. No caller reads a column of it yet, so it has no properties.
    /// </summary>
    public class VingCardEncoder
    {
    }
}
