namespace GalleLin.DataProvider.Models.MillenniumLog
{
    /// <summary>
    /// Row type of the list MillenniumLogContext.ExplicitInterfaces.cs reads into it by column name; no caller reads
    /// a member of it, so it declares none.
    /// </summary>
    public class RebuldIndex
    {
    }
}
