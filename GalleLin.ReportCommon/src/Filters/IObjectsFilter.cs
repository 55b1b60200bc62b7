namespace GalleLin.ReportCommon.Filters
{
    //Filter for the types of control itended to select objects
    public interface IObjectsFilter
    {
        /// <summary>
        /// Selected IDs, together with their names joined as display text.
        /// </summary>
        int[] IDs { get; }
        string Names { get; }

    }
}
