namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Row of the group objects by cardholder list. No caller reads a column of it yet, so it has no
    /// properties.
    /// </summary>
    public class GroupObjectCardholder
    {
    }
}
